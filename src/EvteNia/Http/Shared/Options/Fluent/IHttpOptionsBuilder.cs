using System;
using System.Diagnostics.CodeAnalysis;

using EvteNia.Http.Shared.Options.Fluent.Capabilities;

namespace EvteNia.Http.Shared.Options.Fluent;

/// <summary>
///     Base builder interface for language-specific HTTP client options.
/// </summary>
/// <typeparam name="TSelf">The concrete builder type for fluent chaining.</typeparam>
public interface IHttpOptionsBuilder<out TSelf> where TSelf : IHttpOptionsBuilder<TSelf>
{
    /// <summary>
    /// Configures method naming for HTTP operations.
    /// </summary>
    /// <param name="methodNamesRule">A function that determines method names based on operation context.</param>
    /// <returns>The builder instance for fluent chaining.</returns>
    TSelf WithMethodNames(Func<IMethodNameContext, string> methodNamesRule);

    /// <summary>
    ///     Enable documentation (JavaDoc-style comments).
    /// </summary>
    TSelf WithDocumentation();

    /// <summary>
    ///     Set the threshold for generating options objects vs individual parameters.
    /// </summary>
    /// <param name="threshold">Maximum number of parameters before using options object.</param>
    TSelf WithOptionsObjectThreshold(int threshold);
}
