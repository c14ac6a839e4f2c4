using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// A reference the reader could not resolve is of any type. Resolved references, components included, carry a Reference too and go on to the other rules.
    /// </summary>
    internal class ReferenceSchemaKindRule : ISchemaKindRule
    {
        public SchemaKind? Classify(OpenApiSchema schema)
        {
            return schema.UnresolvedReference ? SchemaKind.Complex : null;
        }
    }
}
