/*
 * Builds one OperationDescriptor for each document operation that has an operationId and registers
 * it in the given OperationRegistry under that id. Operations without an id are skipped. A null
 * document, or one without paths, leaves the registry unchanged. The operation type is translated
 * into HttpMethodKind.
 */
using System;
using System.Linq;
using App.Setup;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal class OperationDescriptorBuilder : IOperationDescriptorBuilder
    {
        public void Build(OpenApiDocument? document, OperationRegistry registry)
        {
            if (document?.Paths == null)
                return;

            foreach (var path in document.Paths)
            {
                var pathKey = path.Key;
                foreach (var operation in path.Value.Operations)
                {
                    var httpMethod = GetHttpMethod(operation.Key);
                    var operationDetails = operation.Value;

                    // Operations with a null or empty operationId are not registered, because the
                    // id is the registry key.
                    if (!string.IsNullOrEmpty(operationDetails.OperationId))
                    {
                        // Missing summary, description and tag become empty strings. Only the
                        // first tag's name is kept, and the full operation object is stored in
                        // Value.
                        var descriptor = new OperationDescriptor
                        {
                            OperationId = operationDetails.OperationId,
                            HttpMethod = httpMethod,
                            Path = pathKey,
                            Summary = operationDetails.Summary ?? "",
                            Description = operationDetails.Description ?? "",
                            Tag = operationDetails.Tags?.FirstOrDefault()?.Name ?? "",
                            IsDeprecated = operationDetails.Deprecated,
                            Value = operationDetails
                        };
                        registry.Register(operationDetails.OperationId, descriptor);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the eight listed operation types one to one. Any other value throws
        /// ArgumentOutOfRangeException, which stops Build part way, leaving earlier operations
        /// already registered.
        /// </summary>
        private HttpMethodKind GetHttpMethod(OperationType operationType)
        {
            switch (operationType)
            {
                case OperationType.Get: return HttpMethodKind.GET;
                case OperationType.Post: return HttpMethodKind.POST;
                case OperationType.Put: return HttpMethodKind.PUT;
                case OperationType.Delete: return HttpMethodKind.DELETE;
                case OperationType.Patch: return HttpMethodKind.PATCH;
                case OperationType.Head: return HttpMethodKind.HEAD;
                case OperationType.Options: return HttpMethodKind.OPTIONS;
                case OperationType.Trace: return HttpMethodKind.TRACE;
                default:
                    throw new ArgumentOutOfRangeException(nameof(operationType), operationType, "Unsupported HTTP method");
            }
        }
    }
}
