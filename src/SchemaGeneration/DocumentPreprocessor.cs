using System.Linq;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Readies operations for extraction: an operation without an operationId gets one from its
    /// method and path ("get" and "/pets/{id}" give "getPetsId"), and path-level parameters join
    /// each operation that does not declare a parameter of the same name and location.
    /// </summary>
    internal class DocumentPreprocessor : IDocumentPreprocessor
    {
        private readonly IOperationNameResolver _operationNameResolver;

        public DocumentPreprocessor(IOperationNameResolver operationNameResolver)
        {
            _operationNameResolver = operationNameResolver;
        }

        public void Process(OpenApiDocument document)
        {
            if (document.Paths == null)
                return;
            foreach (var path in document.Paths)
            {
                foreach (var operation in path.Value.Operations)
                {
                    if (string.IsNullOrEmpty(operation.Value.OperationId))
                        operation.Value.OperationId = _operationNameResolver.BuildMethodRouteName(operation.Key.ToString(), path.Key);

                    foreach (var parameter in path.Value.Parameters)
                    {
                        if (!operation.Value.Parameters.Any(p => p.Name == parameter.Name && p.In == parameter.In))
                            operation.Value.Parameters.Add(parameter);
                    }
                }
            }
        }
    }
}
