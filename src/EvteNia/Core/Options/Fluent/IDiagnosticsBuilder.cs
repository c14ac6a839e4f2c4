using System;
using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Core.Options.Fluent;

/// <summary>
///     Builder for configuring diagnostic and logging options.
/// </summary>
/// <example>
/// <code>
/// options.WithDiagnostics(diag => diag
///     .Verbose()
///     .WithLogger(msg => File.AppendAllText("generation.log", msg + "\n")))
/// </code>
/// </example>
[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "Fluent API pattern uses static factory methods")]
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IDiagnosticsBuilder
{
    /// <summary>
    ///     Enable verbose diagnostic output.
    /// </summary>
    /// <returns>The builder for method chaining.</returns>
    IDiagnosticsBuilder Verbose();

    /// <summary>
    ///     Set a custom logger for diagnostic messages.
    /// </summary>
    /// <param name="logger">The logger action to receive diagnostic messages.</param>
    /// <returns>The builder for method chaining.</returns>
    IDiagnosticsBuilder WithLogger(Action<string> logger);
}
