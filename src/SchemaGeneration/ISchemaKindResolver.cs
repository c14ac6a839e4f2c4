/*
 * Gives one SchemaKind for a schema; unlike ISchemaKindRule, never null.
 */
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface ISchemaKindResolver
    {
        SchemaKind DetermineSchemaKind(OpenApiSchema schema);
    }
}
