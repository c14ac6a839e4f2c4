/*
 * Holds what DescriptorBuilder produces for one schema, as plain get and set pairs with no checks.
 * The kind says which payload field is filled: Type uses the target type, Named the label, Bound
 * the binding, Converted the scope, Array the item and Dictionary the element, and the other
 * payload fields stay at their defaults. The flags record how the schema was seen: optional for
 * arrays, collection for dictionaries and collection bindings, marked for intersection members,
 * and required and read-only as the builder decides.
 */
#pragma warning disable CS1591
#pragma warning disable CS0219
#pragma warning disable CS8618
#pragma warning disable CS8601
#pragma warning disable CS8602
#pragma warning disable CS8603
#pragma warning disable CS8604
#pragma warning disable CS8625


namespace App.Descriptors
{
    using System;
    using Builders;

    /// <summary>
    /// Describes the type that a schema maps to
    /// </summary>
    internal class TypeDescriptor
    {
        private DescriptorKind kind;
        private BindingInfo binding;
        private Type targetType;
        private string label;
        /// <summary>
        /// Set only for Converted descriptors, taken from the member resolver's scope.
        /// </summary>
        private ConvertedValue scope;
        private bool isOptional;
        /// <summary>
        /// True for dictionaries; for Bound descriptors from the resolver, it is taken from the
        /// resolver's IsCollection.
        /// </summary>
        private bool isCollection;
        /// <summary>
        /// Set for union members whose key begins with "intersection:".
        /// </summary>
        private bool isMarked;
        /// <summary>
        /// For arrays, this holds the item descriptor.
        /// </summary>
        private TypeDescriptor item;
        /// <summary>
        /// For dictionaries, this holds the descriptor of the values; there is no field describing
        /// the keys.
        /// </summary>
        private TypeDescriptor element;
        private string reference;
        /// <summary>
        /// Object schemas are left not required, while matches in the named, primitive and
        /// extension tables are always required.
        /// </summary>
        private bool isRequired;
        /// <summary>
        /// Starts true for inline schemas; bound or named object schemas can also turn it on.
        /// </summary>
        private bool isReadOnly;

        public DescriptorKind GetKind()
        {
            return kind;
        }

        public void SetKind(DescriptorKind value)
        {
            kind = value;
        }

        public BindingInfo GetBinding()
        {
            return binding;
        }

        public void SetBinding(BindingInfo value)
        {
            binding = value;
        }

        public Type GetTargetType()
        {
            return targetType;
        }

        public void SetTargetType(Type value)
        {
            targetType = value;
        }

        public string GetLabel()
        {
            return label;
        }

        public void SetLabel(string value)
        {
            label = value;
        }

        /// <summary>
        /// The Java type text of a Named descriptor, with any placeholders such as "$type" still
        /// in it; empty for the other kinds.
        /// </summary>
        public string GetTypeName()
        {
            return kind == DescriptorKind.Named ? label ?? string.Empty : string.Empty;
        }

        public ConvertedValue GetScope()
        {
            return scope;
        }

        public void SetScope(ConvertedValue value)
        {
            scope = value;
        }

        public bool GetIsOptional()
        {
            return isOptional;
        }

        public void SetIsOptional(bool value)
        {
            isOptional = value;
        }

        public bool GetIsCollection()
        {
            return isCollection;
        }

        public void SetIsCollection(bool value)
        {
            isCollection = value;
        }

        public bool GetIsMarked()
        {
            return isMarked;
        }

        public void SetIsMarked(bool value)
        {
            isMarked = value;
        }

        public TypeDescriptor GetItem()
        {
            return item;
        }

        public void SetItem(TypeDescriptor value)
        {
            item = value;
        }

        public TypeDescriptor GetElement()
        {
            return element;
        }

        public void SetElement(TypeDescriptor value)
        {
            element = value;
        }

        public string GetReference()
        {
            return reference;
        }

        public void SetReference(string value)
        {
            reference = value;
        }

        public bool GetIsRequired()
        {
            return isRequired;
        }

        public void SetIsRequired(bool value)
        {
            isRequired = value;
        }

        public bool GetIsReadOnly()
        {
            return isReadOnly;
        }

        public void SetIsReadOnly(bool value)
        {
            isReadOnly = value;
        }
    }
}
