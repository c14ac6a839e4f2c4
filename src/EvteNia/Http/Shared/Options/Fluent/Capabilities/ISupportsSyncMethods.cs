namespace EvteNia.Http.Shared.Options.Fluent.Capabilities;

/// <summary>
///     Adds sync method generation capability to a builder.
/// </summary>
public interface ISupportsSyncMethods<TBuilder> where TBuilder : ISupportsSyncMethods<TBuilder>
{
    /// <summary>
    ///     Generate synchronous methods in addition to async methods.
    /// </summary>
    TBuilder WithSyncMethods();
}
