using System;
using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Java.OpenApi.Spring.Options.Fluent.Contexts;

/// <summary>
/// Interface for adding Spring Boot configuration capabilities.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IJavaSpringContext<TSelf>
{
    /// <summary>
    /// Configures Spring Boot options using a builder.
    /// </summary>
    /// <param name="configure">Action to configure Spring Boot options.</param>
    /// <returns>The context instance for fluent chaining.</returns>
    TSelf WithSpringOptions(Action<IJavaSpringOptionsBuilder> configure);
}
