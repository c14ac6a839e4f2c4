/*
 * Exposes one header parameter and its operation to a header filter through IHeaderFilterContext.
 * Every property reads the stored descriptor or context at the moment it is accessed.
 */
using EvteNia.OpenApi.Models;
using Facades;

namespace SchemaGeneration
{
    /// <summary>
    /// What the header filter sees of one header parameter and its operation.
    /// </summary>
    internal class HeaderFilterContext : IHeaderFilterContext
    {
        /// <summary>
        /// Kept by reference, so later changes to the descriptor or context show through the
        /// properties.
        /// </summary>
        private readonly ParameterDescriptor _parameter;
        private readonly OperationContext _operation;

        public HeaderFilterContext(ParameterDescriptor parameter, OperationContext operation)
        {
            _parameter = parameter;
            _operation = operation;
        }

        public string HeaderName => _parameter.Name;

        public bool IsRequired => _parameter.Required;

        /// <summary>
        /// Comes from ServiceTag, which DefaultOperationContextExtractor sets to "Default" for
        /// untagged operations.
        /// </summary>
        public string? ServiceName => _operation.ServiceTag;

        public string HttpMethod => _operation.HttpMethod;

        public string OperationId => _operation.OperationId;
    }
}
