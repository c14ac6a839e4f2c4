using System.Collections.Generic;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Lists the operations of a document with their types matched to the registry.
    /// </summary>
    internal abstract class OperationContextExtractor
    {
        public abstract List<OperationContext> Extract(OpenApiDocument document);
    }
}
