/*
 * Registers one schema under a key in two stages. First the array processor and then the visitor
 * chain run on every schema. After that the schema is classified, and its kind decides whether a
 * SchemaNode is stored in TypeRegistry. Inline map value schemas are registered recursively under
 * child keys, so a map of maps yields one node per level. Keys come from the callers, which are
 * the path, parameter and response registrars.
 */
using App.Setup;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Registers one schema under a key by its kind: arrays through the array processor, objects
    /// (allOf included) through the visitor chain, unions through the union registrar, enums,
    /// maps and named primitives here. Inline primitives need no node of their own: the built-in
    /// nodes stand for them.
    /// </summary>
    internal class SchemaRegistrar : ISchemaRegistrar
    {
        private readonly IArraySchemaProcessor _arraySchemaProcessor;
        private readonly ISchemaVisitor _schemaVisitor;
        private readonly IItemUnionRegistrar _unionRegistrar;
        private readonly ISchemaKindResolver _schemaKindResolver;
        private readonly TypeRegistry _typeRegistry;
        private readonly ITypeNameResolver _typeNameResolver;

        public SchemaRegistrar(IArraySchemaProcessor arraySchemaProcessor, ISchemaVisitor schemaVisitor, IItemUnionRegistrar unionRegistrar,
            ISchemaKindResolver schemaKindResolver, TypeRegistry typeRegistry, ITypeNameResolver typeNameResolver)
        {
            _arraySchemaProcessor = arraySchemaProcessor;
            _schemaVisitor = schemaVisitor;
            _unionRegistrar = unionRegistrar;
            _schemaKindResolver = schemaKindResolver;
            _typeRegistry = typeRegistry;
            _typeNameResolver = typeNameResolver;
        }

        public void Register(string path, OpenApiSchema schema)
        {
            // Both passes run whatever the kind. Each applies its own filter, so these calls must
            // come before the kind switch and its early returns.
            _arraySchemaProcessor.Process(path, schema);
            _schemaVisitor.Visit(path, schema);

            // The kind is computed once and decides both the node's Kind and which branch fills
            // it.
            var kind = _schemaKindResolver.DetermineSchemaKind(schema);
            var node = new SchemaNode { Key = path, Name = NameFormatter.ExtractTypeNameFromReference(path), Kind = kind };
            switch (kind)
            {
                // Unions are handed off entirely, and nothing is stored in the registry by this
                // method.
                case SchemaKind.Union:
                    _unionRegistrar.Register(path, schema);
                    return;
                case SchemaKind.Enum:
                    // The enum kind is decided first because value extraction takes it as input.
                    var enumKind = SchemaTypeGeneratorBase.DetermineEnumType(schema);
                    node.EnumDetails = new EnumDetails
                    {
                        Kind = enumKind,
                        Values = SchemaTypeGeneratorBase.ExtractEnumValues(schema, enumKind),
                        Nullable = schema.Nullable
                    };
                    break;
                case SchemaKind.Dictionary:
                    node.Object = new ObjectDefinition
                    {
                        AdditionalPropertiesAllowed = true,
                        AdditionalPropertiesType = ValueTypeName(path, schema.AdditionalProperties),
                        Nullable = schema.Nullable
                    };
                    break;
                case SchemaKind.Primitive:
                case SchemaKind.Complex:
                    // Primitive and Complex schemas get a node only under a component schema key.
                    // An inline one such as "#/paths/~1pets/get/parameters/0/schema" returns
                    // without a node, and the built-in nodes cover it.
                    if (!path.StartsWith("#/components/schemas/"))
                        return;
                    // The schema's Format is stored as the descriptor's Default.
                    node.Descriptor = new SchemaTypeDescriptor { Default = schema.Format, Nullable = schema.Nullable };
                    break;
                // Object and any other kind get no node from this method.
                default:
                    return;
            }
            // Passing the schema lets the registry map the schema object back to this key. In
            // SchemaTypeRegistry a repeated key replaces the stored node, but a schema object
            // keeps the first key it was registered under.
            _typeRegistry.Register(path, node, schema);
        }

        /// <summary>
        /// A referenced or primitive map value is named directly; an inline one is registered
        /// under the map's key + "/additionalProperties".
        /// </summary>
        private string ValueTypeName(string path, OpenApiSchema value)
        {
            // A reference wins: its ReferenceV3 string when present, otherwise a name built from
            // the reference type and id.
            if (value.Reference != null)
                return value.Reference.ReferenceV3 ?? _typeNameResolver.PrepareReferenceTypeName(value.Reference.Type, value.Reference.Id);
            // Primitive values are named by type and format and get no node of their own.
            if (_schemaKindResolver.DetermineSchemaKind(value) == SchemaKind.Primitive)
                return _typeNameResolver.MapPrimitiveType(value.Type, value.Format);
            // Inline values recurse under a child key, e.g.
            // "#/components/schemas/Tags/additionalProperties". The name is then looked up by
            // schema object. It may be an earlier key of that object, or "object" when no key was
            // recorded.
            var valuePath = path + "/additionalProperties";
            Register(valuePath, value);
            return _typeRegistry.FindKey(value) ?? "object";
        }
    }
}
