/*
 * Registers the schemas found under a document's paths with the registry.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IPathSchemaRegistrar
    {
        void Register(OpenApiDocument document);
    }
}
