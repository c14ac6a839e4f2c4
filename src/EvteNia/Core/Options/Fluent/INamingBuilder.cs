using System;
using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Core.Options.Fluent;

/// <summary>
///     Builder for configuring naming rules for generated code.
/// </summary>
/// <example>
/// <code>
/// options.WithNaming(naming => naming
///     .Types(ctx => ctx.TypeName.EndsWith("Request")
///         ? ctx.TypeName.Replace("Request", "")
///         : ctx.TypeName)
///     .Paths(ctx => ctx.Path.ToLowerInvariant()))
/// </code>
/// </example>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface INamingBuilder
{
    /// <summary>
    ///     Transform generated type names.
    /// </summary>
    /// <param name="transformer">Function to transform type names.</param>
    /// <returns>The builder for method chaining.</returns>
    INamingBuilder Types(Func<INamingContext, string> transformer);

    /// <summary>
    ///     Transform generated paths.
    /// </summary>
    /// <param name="transformer">Function to transform paths.</param>
    /// <returns>The builder for method chaining.</returns>
    INamingBuilder Paths(Func<INamingContext, string> transformer);

    /// <summary>
    ///     Transform generated file names.
    /// </summary>
    /// <param name="transformer">Function to transform file names.</param>
    /// <returns>The builder for method chaining.</returns>
    INamingBuilder FileNames(Func<INamingContext, string> transformer);
}
