using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Http.Shared.Options.Fluent.Capabilities;

/// <summary>
///     Adds Bearer Authentication capability to a builder.
/// </summary>
public interface ISupportsBearerAuth<TBuilder> where TBuilder : ISupportsBearerAuth<TBuilder>
{
    /// <summary>
    ///     Enable Bearer Token authentication with environment variable.
    ///     Generates authentication code that reads token from the environment variable.
    /// </summary>
    /// <param name="envVarName">
    /// The environment variable name to read the token from (default: API_TOKEN).
    /// This is NOT the token value itself - it's the NAME of the variable to read.
    /// </param>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Var", Justification = "EnvVar is the standard abbreviation for environment variable")]
    TBuilder WithBearerAuth(string envVarName = "API_TOKEN");

    /// <summary>
    ///     Enable Bearer Token authentication with custom header name and environment variable.
    /// </summary>
    /// <param name="envVarName">
    /// The environment variable name to read the token from.
    /// This is NOT the token value itself - it's the NAME of the variable to read.
    /// </param>
    /// <param name="headerName">The HTTP header name to use for the bearer token.</param>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Var", Justification = "EnvVar is the standard abbreviation for environment variable")]
    TBuilder WithBearerAuth(string envVarName, string headerName);
}
