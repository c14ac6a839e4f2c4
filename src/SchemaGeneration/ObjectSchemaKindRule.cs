using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// A schema with properties or allOf, or of type object that is neither a map nor a oneOf/anyOf.
    /// </summary>
    internal class ObjectSchemaKindRule : ISchemaKindRule
    {
        public SchemaKind? Classify(OpenApiSchema schema)
        {
            return schema.Properties?.Count > 0 || schema.AllOf?.Count > 0
                || (schema.Type == "object" && schema.AdditionalProperties == null && !(schema.OneOf?.Count > 0) && !(schema.AnyOf?.Count > 0)) ? SchemaKind.Object : null;
        }
    }
}
