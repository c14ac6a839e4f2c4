/*
 * Walks a whole OpenAPI document, following the schema references it finds.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface ISchemaReferenceWalker
    {
        void Walk(OpenApiDocument document);
    }
}
