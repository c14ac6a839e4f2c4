/*
 * Registers the schemas of a document's parameters with the registry.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IParameterSchemaRegistrar
    {
        void Register(OpenApiDocument document);
    }
}
