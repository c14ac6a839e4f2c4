using System;
using System.Diagnostics.CodeAnalysis;

using EvteNia.OpenApi.Models;

namespace EvteNia.OpenApi.Options.Fluent;

/// <summary>
///     Builder interface for OpenAPI-specific options.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IOpenApiOptionsBuilder
{
    /// <summary>
    ///     Enable strict validation mode.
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
    ///     Exclude operations matching a predicate.
    /// </summary>
    /// <param name="filter">Returns true to exclude the operation.</param>
    IOpenApiOptionsBuilder WithOperationFilter(Func<IOperationContext, bool> filter);

    /// <summary>
    ///     Exclude headers matching a predicate.
    /// </summary>
    /// <param name="filter">Returns true to exclude the header.</param>
    /// <example>
    /// <code>
    /// .WithHeaderFilter(header => header.HeaderName.StartsWith("X-Internal-"))
    /// </code>
    /// </example>
    IOpenApiOptionsBuilder WithHeaderFilter(Func<IHeaderFilterContext, bool> filter);
}
