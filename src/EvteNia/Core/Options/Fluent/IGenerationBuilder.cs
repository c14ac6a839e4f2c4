using System;
using System.Reflection;

using App.Generation;

namespace EvteNia.Core.Options.Fluent;

/// <summary>
///     Builder for configuring and running code generation.
/// </summary>
internal interface IGenerationBuilder
{
    /// <summary>
    ///     Set the generation options.
    /// </summary>
    IGenerationBuilder WithOptions(GenerationOptions options);

    /// <summary>
    ///     Run the generation.
    /// </summary>
    IGenerationBuilder Generate();

    /// <summary>
    ///     Reset the builder state.
    /// </summary>
    IGenerationBuilder Reset();

    /// <summary>
    ///     Validate the configuration.
    /// </summary>
    IGenerationBuilder Validate();

    /// <summary>
    ///     Clear cached generation data.
    /// </summary>
    IGenerationBuilder ClearCache();

    /// <summary>
    ///     Set a filter for the types taking part in generation.
    /// </summary>
    IGenerationBuilder WithTypeFilter(Func<Type, bool> predicate);

    /// <summary>
    ///     Exclude the types matching the predicate.
    /// </summary>
    IGenerationBuilder ExcludeTypes(Func<Type, bool> predicate);

    /// <summary>
    ///     Set the generation rules.
    /// </summary>
    IGenerationBuilder WithRules(GenerationRules rules);

    /// <summary>
    ///     Include the types matching the predicate.
    /// </summary>
    IGenerationBuilder IncludeTypes(Func<Type, bool> predicate);

    /// <summary>
    ///     Set the function choosing the constructor used for a type.
    /// </summary>
    IGenerationBuilder WithConstructorResolver(Func<Type, ConstructorInfo> resolver);
}
