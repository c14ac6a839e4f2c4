using System;
using App.Descriptors;
using Builders;
using Facades;

namespace Converters
{
    /// <summary>
    /// The Java types of model fields and of an operation's parameters, request body and response,
    /// the latter as type templates the client generators bind to their placeholders. Primitives
    /// become CLR types, arrays and dictionaries the document's List and Map types, schemas with a
    /// model class, enum or union type that type; an enum without one is its base type, and
    /// anything else (a free-form object) is Object.
    /// </summary>
    internal class OperationTypeResolver : IMemberResolver, IUnionMemberConverter
    {
        private readonly ConversionContext _context;
        private readonly TypeResolver _typeResolver;

        public OperationTypeResolver(ConversionContext context, TypeResolver typeResolver)
        {
            _context = context;
            _typeResolver = typeResolver;
        }

        /// <summary>
        /// The schema info of the node; a primitive node's also holds its CLR type.
        /// </summary>
        public MemberResolution Resolve(SchemaNode schema)
        {
            var resolution = _context.GetSchemaInfo(schema);
            if (schema.Kind == SchemaKind.Primitive)
            {
                resolution.TargetType = ResolveType(schema);
            }
            return resolution;
        }

        public Type ResolveType(SchemaNode schema)
        {
            return _typeResolver.ResolveType(schema);
        }

        public ConvertedValue ConvertToStringHierarchy(IGenerationContext context, SchemaNode schema)
        {
            return ToTemplate(ResolveNode(schema));
        }

        /// <summary>
        /// The type of a parameter, body or response, as a type template.
        /// </summary>
        public ConvertedValue ConvertProperty(PropertyDefinition property)
        {
            return ToTemplate(ResolveProperty(property));
        }

        /// <summary>
        /// The type of a property: a CLR type or a binding. A primitive keeps the format its
        /// definition carries, e.g. "integer" with "int64" gives Long; an array property is a List
        /// of its items.
        /// </summary>
        public object ResolveProperty(PropertyDefinition property)
        {
            if (property.IsArray())
            {
                return new ArrayItemReference(property.ItemSchema != null
                    ? ResolveNode(property.ItemSchema)
                    : _typeResolver.Resolve(property.ArrayItemType(), null));
            }

            var schema = property.TypeSchema;
            if (schema != null && schema.Kind != SchemaKind.Primitive)
            {
                return ResolveNode(schema);
            }

            var typeName = property.TypeName();
            return _typeResolver.Resolve(typeName != null && typeName.StartsWith("#/") ? null : typeName, property.Format());
        }

        /// <summary>
        /// A CLR type or a binding for the node.
        /// </summary>
        private object ResolveNode(SchemaNode schema)
        {
            switch (schema.Kind)
            {
                case SchemaKind.Primitive:
                    return ResolveType(schema);
                case SchemaKind.Array:
                    var item = schema.Array?.ItemSchema;
                    return new ArrayItemReference(item != null ? ResolveNode(item) : typeof(object));
                case SchemaKind.Dictionary:
                    var value = schema.Map?.ValueSchema;
                    return new DictionaryItemReference(typeof(string), value != null ? ResolveNode(value) : typeof(object));
            }

            if (_context.SchemaValues.TryGetValue(schema.Key, out var binding))
            {
                return binding;
            }

            // An enum with no Java enum of its own is its base type.
            return schema.Kind == SchemaKind.Enum && schema.EnumDetails?.BaseClass != null
                ? ResolveNode(schema.EnumDetails.BaseClass)
                : typeof(object);
        }

        private static ConvertedValue ToTemplate(object type)
        {
            if (type is ConvertedValue converted)
            {
                return converted;
            }

            var template = new ConvertedValue();
            template.AddTemplate("$type", writer =>
            {
                if (type is Type clrType)
                {
                    writer.AddType("$type", clrType);
                }
                else
                {
                    writer.AddReference("$type", (BindingInfo)type);
                }
            });
            return template;
        }
    }
}
