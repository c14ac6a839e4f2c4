/*
 * Turns parsed OpenAPI parameters and schemas into PropertyDefinition values whose type names
 * point at registry keys. Extract maps each parameter through ToLocation and DescribeSchema, and
 * DescribeContent first picks a media type and then describes its schema. Every non-null
 * description is linked against TypeRegistry before it is returned. The registry should therefore
 * already hold the nodes that the names refer to: in SchemaTypeRegistry an unknown name links to
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Describes operation parameters and the types of schemas: a registered schema is typed by
    /// its registry key, a referenced one by its reference, any other by its JSON type, which
    /// names a built-in node. Arrays also carry their item type.
    /// </summary>
    internal class ParameterExtractor : IParameterExtractor
    {
        private readonly TypeRegistry _typeRegistry;

        /// <summary>
        /// The preprocessor has already merged path-level parameters into each operation.
        /// </summary>
        public ParameterExtractor(TypeRegistry typeRegistry, IDocumentPreprocessor documentPreprocessor)
        {
            _typeRegistry = typeRegistry;
        }

        public List<ParameterDescriptor> Extract(OpenApiOperation operation)
        {
            return operation.Parameters.Select(parameter => new ParameterDescriptor
            {
                Name = parameter.Name,
                Location = ToLocation(parameter.In),
                Required = parameter.Required,
                ExplicitSchema = DescribeSchema(parameter.Schema)
            }).ToList();
        }

        public PropertyDefinition DescribeSchema(OpenApiSchema? schema)
        {
            var definition = new PropertyDefinition();
            // A null schema yields an empty definition that is never linked.
            if (schema == null)
                return definition;

            definition.TypeName(TypeNameOf(schema));
            definition.Description(schema.Description);
            definition.Format(schema.Format);
            definition.IsNullable(schema.Nullable);
            if (schema.Type == "array")
            {
                definition.IsArray(true);
                // Missing items fall back to "object". Items that are the registered component
                // "#/components/schemas/Pet" give that key as the item type.
                definition.ArrayItemType(schema.Items == null ? "object" : TypeNameOf(schema.Items));
            }
            // Linking resolves the type, item and value names into node references. Any name the
            // registry does not hold stays unlinked.
            _typeRegistry.Link(definition);
            return definition;
        }

        public PropertyDefinition? DescribeContent(IDictionary<string, OpenApiMediaType>? content, out string? mediaType)
        {
            // The first key containing "json" wins, checked case-sensitively. Keys "text/plain"
            // and "application/json" give "application/json". Without such a key the first key is
            // used, and null or empty content gives a null media type and a null result.
            mediaType = content?.Keys.FirstOrDefault(k => k.Contains("json")) ?? content?.Keys.FirstOrDefault();
            return mediaType == null ? null : DescribeSchema(content![mediaType].Schema);
        }

        private string TypeNameOf(OpenApiSchema schema)
        {
            // The registry key comes first, so a component schema met inline still names its
            // component node. Next comes the reference, then the JSON type. An unregistered inline
            // integer gives "integer", and a schema with none of these gives "object".
            return _typeRegistry.FindKey(schema) ?? schema.Reference?.ReferenceV3 ?? schema.Type ?? "object";
        }

        private static ParameterLocation ToLocation(Microsoft.OpenApi.Models.ParameterLocation? location)
        {
            switch (location)
            {
                case Microsoft.OpenApi.Models.ParameterLocation.Path: return ParameterLocation.Path;
                case Microsoft.OpenApi.Models.ParameterLocation.Header: return ParameterLocation.Header;
                case Microsoft.OpenApi.Models.ParameterLocation.Cookie: return ParameterLocation.Cookie;
                // A null location, like Query, maps to Query. Body is never produced here.
                default: return ParameterLocation.Query;
            }
        }
    }
}
