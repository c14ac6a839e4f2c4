/*
 * Is called once per schema, with the path where it sits.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface ISchemaVisitor
    {
        void Visit(string schemaPath, OpenApiSchema schema);
    }
}
