using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// A schema with enum values.
    /// </summary>
    internal class EnumSchemaKindRule : ISchemaKindRule
    {
        public SchemaKind? Classify(OpenApiSchema schema)
        {
            return schema.Enum?.Count > 0 ? SchemaKind.Enum : null;
        }
    }
}
