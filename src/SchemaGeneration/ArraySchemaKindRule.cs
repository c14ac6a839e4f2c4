/*
 * Classifies a schema as an array only when its type is exactly "array"; for every other type it
 * returns null.
 */
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// type: array.
    /// </summary>
    internal class ArraySchemaKindRule : ISchemaKindRule
    {
        public SchemaKind? Classify(OpenApiSchema schema)
        {
            return schema.Type == "array" ? SchemaKind.Array : null;
        }
    }
}
