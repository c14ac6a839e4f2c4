/*
 * Registers a document's tags; the shown implementation does nothing.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IDocumentTagRegistrar
    {
        void Register(OpenApiDocument document);
    }
}
