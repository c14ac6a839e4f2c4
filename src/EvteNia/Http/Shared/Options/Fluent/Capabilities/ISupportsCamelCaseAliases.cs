namespace EvteNia.Http.Shared.Options.Fluent.Capabilities;

/// <summary>
///     Adds camelCase JSON property alias capability to a builder.
/// </summary>
public interface ISupportsCamelCaseAliases<TBuilder> where TBuilder : ISupportsCamelCaseAliases<TBuilder>
{
    /// <summary>
    ///     Use camelCase aliases for JSON properties.
    /// </summary>
    TBuilder WithCamelCaseAliases();
}
