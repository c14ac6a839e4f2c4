using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Http.Shared.Options.Fluent.Capabilities;

/// <summary>
///     Adds Basic Authentication capability to a builder.
/// </summary>
public interface ISupportsBasicAuth<TBuilder> where TBuilder : ISupportsBasicAuth<TBuilder>
{
    /// <summary>
    ///     Enable Basic Authentication with username/password from environment variables.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Var", Justification = "EnvVar is the standard abbreviation for environment variable")]
    TBuilder WithBasicAuth(
        string usernameEnvVar = "API_USERNAME",
        string passwordEnvVar = "API_PASSWORD");
}
