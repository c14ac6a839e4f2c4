/*
 * Registers the schemas found in a document's callbacks with the registry.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface ICallbackSchemaRegistrar
    {
        void Register(OpenApiDocument document);
    }
}
