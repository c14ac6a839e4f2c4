/*
 * Prepares an OpenAPI document in place before its operations are extracted.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IDocumentPreprocessor
    {
        void Process(OpenApiDocument document);
    }
}
