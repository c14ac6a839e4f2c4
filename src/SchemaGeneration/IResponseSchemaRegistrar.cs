/*
 * Registers the schemas of a document's responses with the type registry.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IResponseSchemaRegistrar
    {
        void Register(OpenApiDocument document);
    }
}
