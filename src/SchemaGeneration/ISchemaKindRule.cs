using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// One step of kind resolution: the kind of the schema, or null when the rule does not apply.
    /// </summary>
    internal interface ISchemaKindRule
    {
        SchemaKind? Classify(OpenApiSchema schema);
    }
}
