using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Chooses and describes the response an operation returns.
    /// </summary>
    internal abstract class ResponseExtractor
    {
        public abstract ResponseDescriptor? Extract(OpenApiOperation operation);
    }
}
