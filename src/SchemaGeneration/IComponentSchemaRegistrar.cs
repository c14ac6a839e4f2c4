/*
 * Registers the schemas declared under a document's components section.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IComponentSchemaRegistrar
    {
        void Register(OpenApiDocument document);
    }
}
