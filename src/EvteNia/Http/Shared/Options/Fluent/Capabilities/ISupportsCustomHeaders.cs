using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Http.Shared.Options.Fluent.Capabilities;

/// <summary>
///     Adds custom header capability to a builder.
/// </summary>
public interface ISupportsCustomHeaders<TBuilder> where TBuilder : ISupportsCustomHeaders<TBuilder>
{
    /// <summary>
    ///     Add a custom header on every request.
    /// </summary>
    /// <param name="headerName">The header name (e.g., "X-Api-Key").</param>
    /// <param name="envVarName">Environment variable containing the header value.</param>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Var", Justification = "EnvVar is the standard abbreviation for environment variable")]
    TBuilder WithCustomHeader(string headerName, string envVarName);
}
