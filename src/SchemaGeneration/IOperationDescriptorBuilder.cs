/*
 * Fills an OperationRegistry from a document, which may be null here.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IOperationDescriptorBuilder
    {
        void Build(OpenApiDocument? document, OperationRegistry registry);
    }
}
