using System;

using App.Generation;

namespace EvteNia.Core.Options.Fluent;

/// <summary>
///     Builder for configuring templates applied to matching types.
/// </summary>
internal interface IDynamicTemplateBuilder
{
    /// <summary>
    ///     Configure templates for the types matching the predicate.
    /// </summary>
    /// <param name="predicate">Function to determine which types the templates apply to.</param>
    /// <param name="configure">Action to configure the templates.</param>
    /// <returns>The builder for method chaining.</returns>
    IDynamicTemplateBuilder WithTemplates(Func<Type, bool> predicate, Action<TemplateContext> configure);
}
