using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Anything else is of any type.
    /// </summary>
    internal class FallbackSchemaKindRule : ISchemaKindRule
    {
        public SchemaKind? Classify(OpenApiSchema schema)
        {
            return SchemaKind.Complex;
        }
    }
}
