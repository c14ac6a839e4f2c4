using System;
using System.Diagnostics.CodeAnalysis;

using EvteNia.OpenApi.Models;

namespace EvteNia.OpenApi.Options.Fluent;

/// <summary>
/// Provides fluent interface for configuring OpenAPI generation options.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IOpenApiOptionsBuilder
{
    /// <summary>
    /// Enables strict validation mode where OpenAPI parsing errors will cause generation to fail.
    /// </summary>
    /// <remarks>
    ///     When enabled:
    ///     <list type="bullet">
    ///         <item><description>Unknown extensions cause errors.</description></item>
    ///         <item><description>Missing schemas cause errors.</description></item>
    ///         <item><description>Operations without operationId cause errors.</description></item>
    ///     </list>
    /// </remarks>
    IOpenApiOptionsBuilder WithStrictValidation();

    /// <summary>
    /// Sets a filter function to determine which operations should be generated.
    /// </summary>
    /// <param name="filter">Function that returns true for operations to include, false to exclude.</param>
    IOpenApiOptionsBuilder WithOperationFilter(Func<IOperationContext, bool> filter);

    /// <summary>
    /// Sets a filter function to determine which header parameters should be generated.
    /// </summary>
    /// <param name="filter">Function that returns true for headers to include, false to exclude.</param>
    /// <example>
    /// <code>
    /// .WithHeaderFilter(header => header.HeaderName.StartsWith("X-Internal-"))
    /// </code>
    /// </example>
    IOpenApiOptionsBuilder WithHeaderFilter(Func<IHeaderFilterContext, bool> filter);
}
