using System;
using System.Diagnostics.CodeAnalysis;

using EvteNia.Core.Options.Fluent;
using EvteNia.Java.Http.Shared.Options.Fluent;

namespace EvteNia.Java.Http.Shared.Options.Fluent.Contexts;

/// <summary>
/// Interface for adding Java configuration capabilities.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IJavaContext<TSelf>
{
    /// <summary>
    /// Configures Java options using a builder.
    /// </summary>
    /// <param name="configure">Action to configure Java options.</param>
    /// <returns>The context instance for fluent chaining.</returns>
    TSelf WithJavaOptions(Action<IJavaOptionsBuilder> configure);
}
