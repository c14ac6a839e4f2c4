/*
 * Classifies a schema as a dictionary whenever additionalProperties is set; otherwise it returns
 * null, leaving the decision to other rules.
 */
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// An additionalProperties schema without properties.
    /// </summary>
    internal class MapSchemaKindRule : ISchemaKindRule
    {
        public SchemaKind? Classify(OpenApiSchema schema)
        {
            return schema.AdditionalProperties != null ? SchemaKind.Dictionary : null;
        }
    }
}
