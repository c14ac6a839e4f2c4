/*
 * Processes one array schema, given with its schema reference string.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IArraySchemaProcessor
    {
        void Process(string schemaReference, OpenApiSchema schema);
    }
}
