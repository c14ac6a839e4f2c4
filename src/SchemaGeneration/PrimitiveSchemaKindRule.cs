/*
 * Classifies a schema as Primitive from its Type string alone. Any other or missing type yields
 * null, leaving the decision to the other rules.
 */
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// string, integer, number or boolean.
    /// </summary>
    internal class PrimitiveSchemaKindRule : ISchemaKindRule
    {
        public SchemaKind? Classify(OpenApiSchema schema)
        {
            return schema.Type is "string" or "integer" or "number" or "boolean" ? SchemaKind.Primitive : null;
        }
    }
}
