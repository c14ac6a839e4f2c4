using Builders;
using Facades;

namespace App.Descriptors
{
    /// <summary>
    /// What a schema node resolved to in this run; one per node (ConversionContext.GetSchemaInfo).
    /// </summary>
    internal class MemberResolution
    {
        public SchemaNode Schema { get; set; } = null!;

        /// <summary>
        /// The type the node was bound to, once the model classes are written.
        /// </summary>
        public BindingInfo? Binding { get; set; }

        /// <summary>
        /// The model class builder of the node, when it is a model class.
        /// </summary>
        public ModelTypeDefinition? Definition { get; set; }

        /// <summary>
        /// The type name of a node written into a shared file, the file, and the type template of
        /// a node written as a template.
        /// </summary>
        public string? Label { get; private set; }

        public FileOutput? Output { get; private set; }

        public ConvertedValue? Scope { get; private set; }

        /// <summary>
        /// The CLR type of a primitive node.
        /// </summary>
        public Type? TargetType { get; set; }

        /// <summary>
        /// Whether the node is bound to an array type.
        /// </summary>
        public bool IsCollection => Binding is ArrayItemReference;

        public void Assign(string label)
        {
            Label = label;
        }

        public void Assign(FileOutput output)
        {
            Output = output;
        }

        public void Assign(ConvertedValue scope)
        {
            Scope = scope;
        }
    }
}
