/*
 * Decides whether an OpenAPI schema is a union, from its oneOf and anyOf lists.
 */
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// oneOf or anyOf.
    /// </summary>
    internal class CompositionSchemaKindRule : ISchemaKindRule
    {
        public SchemaKind? Classify(OpenApiSchema schema)
        {
            // A missing list gives a null count, and null compares false, so it counts as empty.
            return schema.OneOf?.Count > 0 || schema.AnyOf?.Count > 0 ? SchemaKind.Union : null;
        }
    }
}
