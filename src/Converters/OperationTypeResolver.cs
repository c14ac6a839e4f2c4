using System;
using App.Descriptors;
using Builders;
using Facades;

namespace Converters
{
    /// <summary>
    /// The Java types of an operation's parameters, request body and response, as type templates
    /// the client generators bind to their placeholders. Primitives become CLR types, arrays and
    /// dictionaries the document's List and Map types, component schemas their model class: the
    /// bound model type once the model classes are written, else the class name.
    /// </summary>
    internal class OperationTypeResolver : IMemberResolver, IUnionMemberConverter
    {
        private const string ComponentPrefix = "#/components/schemas/";

        private readonly ConversionContext _context;
        private readonly TypeResolver _typeResolver;
        private readonly INameSanitizer _nameSanitizer;

        public OperationTypeResolver(ConversionContext context, TypeResolver typeResolver, INameSanitizer nameSanitizer)
        {
            _context = context;
            _typeResolver = typeResolver;
            _nameSanitizer = nameSanitizer;
        }

        public MemberResolution Resolve(SchemaNode schema)
        {
            return _context.GetSchemaInfo(schema);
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
        /// The type of a parameter, body or response. A primitive keeps the format its definition
        /// carries, e.g. "integer" with "int64" gives Long.
        /// </summary>
        public ConvertedValue ConvertProperty(PropertyDefinition property)
        {
            var schema = property.TypeSchema;
            if (schema != null && schema.Kind != SchemaKind.Primitive)
            {
                return ToTemplate(ResolveNode(schema));
            }

            var typeName = property.TypeName();
            return ToTemplate(_typeResolver.Resolve(typeName != null && typeName.StartsWith("#/") ? null : typeName, property.Format()));
        }

        /// <summary>
        /// A CLR type, a binding or a converted value for the node.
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

            if (schema.Key.StartsWith(ComponentPrefix))
            {
                if (_context.SchemaValues.TryGetValue(schema.Key, out var binding))
                {
                    return binding;
                }

                var named = new ConvertedValue();
                named.AddTemplate(_nameSanitizer.NodeModelName(schema.Name), _ => { });
                return named;
            }

            // An inline enum is its base type; other inline schemas have no class of their own.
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
