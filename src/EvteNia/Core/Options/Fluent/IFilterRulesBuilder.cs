using System;
using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Core.Options.Fluent;

/// <summary>
///     Builder for configuring filter rules.
/// </summary>
/// <example>
/// <code>
/// .WithFilterRules(filters => filters
///     .ExcludeTypes&lt;InternalConfigDto&gt;()
///     .MatchNamespaces("MyApp.PublicApi.**"))
/// </code>
/// </example>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Array parameters are validated at invocation time")]
public interface IFilterRulesBuilder
{
    /// <summary>
    ///     Exclude specific types from schema generation.
    /// </summary>
    /// <typeparam name="T">The type to exclude.</typeparam>
    /// <returns>The builder for method chaining.</returns>
    IFilterRulesBuilder ExcludeTypes<T>();

    /// <summary>
    ///     Exclude specific types from schema generation.
    /// </summary>
    /// <param name="types">The types to exclude.</param>
    /// <returns>The builder for method chaining.</returns>
    IFilterRulesBuilder ExcludeTypes(params Type[] types);

    /// <summary>
    ///     Exclude types by name pattern.
    /// </summary>
    /// <param name="typeNames">Type names to exclude (supports wildcards).</param>
    /// <returns>The builder for method chaining.</returns>
    IFilterRulesBuilder ExcludeTypesByName(params string[] typeNames);

    /// <summary>
    ///     Only include types matching the pattern.
    /// </summary>
    /// <param name="pattern">Type name pattern (supports wildcards).</param>
    /// <returns>The builder for method chaining.</returns>
    IFilterRulesBuilder MatchTypes(string pattern);

    /// <summary>
    ///     Only include types matching the predicate.
    /// </summary>
    /// <param name="predicate">Function to determine if a type should be included.</param>
    /// <returns>The builder for method chaining.</returns>
    IFilterRulesBuilder MatchTypes(Func<Type, bool> predicate);

    /// <summary>
    ///     Only include types from the specified namespaces.
    /// </summary>
    /// <param name="pattern">Namespace pattern (supports wildcards).</param>
    /// <returns>The builder for method chaining.</returns>
    IFilterRulesBuilder MatchNamespaces(string pattern);
}
