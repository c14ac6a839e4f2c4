/*
 * Registers the inline schemas of a document's component headers.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IHeaderSchemaRegistrar
    {
        void Register(OpenApiDocument document);
    }
}
