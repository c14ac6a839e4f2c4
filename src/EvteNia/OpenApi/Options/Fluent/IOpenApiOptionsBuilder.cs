using System;
using EvteNia.OpenApi.Models;

namespace EvteNia.OpenApi.Options.Fluent;

/// <summary>
/// Provides fluent interface for configuring OpenAPI generation options.
/// </summary>
public interface IOpenApiOptionsBuilder
{
    /// <summary>
    /// Enables strict validation mode where OpenAPI parsing errors will cause generation to fail.
    /// </summary>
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
    IOpenApiOptionsBuilder WithHeaderFilter(Func<IHeaderFilterContext, bool> filter);
}
