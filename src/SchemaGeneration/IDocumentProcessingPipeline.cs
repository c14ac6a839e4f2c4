/*
 * Runs every processing step over one parsed OpenAPI document.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IDocumentProcessingPipeline
    {
        void Run(OpenApiDocument document);
    }
}
