using System;
using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Java.Http.Shared.Options.Fluent;

/// <summary>
/// Interface for adding Java configuration capabilities to HTTP client options.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "Fluent API pattern uses static factory methods")]
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IJavaFluentOptions
{
    /// <summary>
    /// Configures Java-specific options using a builder.
    /// </summary>
    /// <param name="configure">Action to configure Java-specific options.</param>
    /// <returns>The options instance for method chaining.</returns>
    IJavaFluentOptions WithJavaOptions(Action<IJavaOptionsBuilder> configure);
}
