/*
 * Turns a parsed OpenAPI document into a flat list of OperationContext objects. The three injected
 * extractors supply each operation's parameters with body, its response and its security. The type
 * registry is linked once per Extract call, before any path or operation is read. Contexts come
 * out in path order, then in operation order within each path.
 */
using System.Collections.Generic;
using System.Linq;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Links the registered nodes to each other first, then builds one context per operation:
    /// method, path, first tag ("Default" without one), parameters with the request body,
    /// response and security.
    /// </summary>
    internal class DefaultOperationContextExtractor : OperationContextExtractor
    {
        /// <summary>
        /// Used here only to link nodes; the extractors are not handed this registry by this class.
        /// </summary>
        private readonly TypeRegistry _typeRegistry;
        private readonly IRequestBodyExtractor _requestBodyExtractor;
        private readonly ResponseExtractor _responseExtractor;
        private readonly ISecurityExtractor _securityExtractor;

        public DefaultOperationContextExtractor(TypeRegistry typeRegistry, IRequestBodyExtractor requestBodyExtractor,
            ResponseExtractor responseExtractor, ISecurityExtractor securityExtractor)
        {
            _typeRegistry = typeRegistry;
            _requestBodyExtractor = requestBodyExtractor;
            _responseExtractor = responseExtractor;
            _securityExtractor = securityExtractor;
        }

        /// <summary>
        /// Returns an empty list when Paths is null or holds no operations. A missing operationId
        /// becomes an empty string, never null.
        /// </summary>
        public override List<OperationContext> Extract(OpenApiDocument document)
        {
            _typeRegistry.LinkNodes();

            var operations = new List<OperationContext>();
            foreach (var path in document.Paths ?? new OpenApiPaths())
            {
                foreach (var operation in path.Value.Operations)
                {
                    // HttpMethod is the operation type uppercased, so Get gives "GET". ServiceTag
                    // keeps only the first tag, so an operation tagged "pets" and "store" is
                    // grouped under "pets".
                    operations.Add(new OperationContext
                    {
                        HttpMethod = operation.Key.ToString().ToUpperInvariant(),
                        Path = path.Key,
                        OperationId = operation.Value.OperationId ?? "",
                        ServiceTag = operation.Value.Tags?.FirstOrDefault()?.Name ?? "Default",
                        Summary = operation.Value.Summary,
                        Description = operation.Value.Description,
                        Deprecated = operation.Value.Deprecated,
                        Parameters = _requestBodyExtractor.Extract(operation.Value),
                        Response = _responseExtractor.Extract(operation.Value),
                        Security = _securityExtractor.Extract(document, operation.Value)
                    });
                }
            }
            return operations;
        }
    }
}
