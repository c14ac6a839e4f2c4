using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Http.Shared.Options.Fluent.Capabilities;

/// <summary>
///     Adds base URL environment variable configuration capability to a builder.
/// </summary>
public interface ISupportsBaseUrlEnvVar<TBuilder> where TBuilder : ISupportsBaseUrlEnvVar<TBuilder>
{
    /// <summary>
    ///     Configure the base URL environment variable name.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Var", Justification = "EnvVar is the standard abbreviation for environment variable")]
    TBuilder WithBaseUrlEnvVar(string envVarName = "API_BASE_URL");
}
