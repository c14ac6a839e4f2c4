using System;
using System.Diagnostics.CodeAnalysis;

namespace EvteNia.OpenApi.Options.Fluent;

/// <summary>
///     Interface for adding OpenAPI configuration capabilities.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IOpenApiContext<out TSelf>
{
    /// <summary>
    ///     Configures OpenAPI options using a builder.
    /// </summary>
    /// <param name="configure">Action to configure OpenAPI options.</param>
    /// <returns>The context instance for fluent chaining.</returns>
    TSelf WithOpenApiOptions(Action<IOpenApiOptionsBuilder> configure);
}
