/*
 * Holds one operation's identity and display text as init-only values that cannot change after
 * construction. The string properties default to empty rather than null, and Value keeps the
 * parsed operation, which may be null.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// An operation as OperationDescriptorBuilder lists it.
    /// </summary>
    internal class OperationDescriptor
    {
        public string OperationId { get; init; } = "";
        public HttpMethodKind HttpMethod { get; init; }
        public string Path { get; init; } = "";
        public string Summary { get; init; } = "";
        public string Description { get; init; } = "";
        public string Tag { get; init; } = "";
        public bool IsDeprecated { get; init; }
        public OpenApiOperation? Value { get; init; }
    }
}
