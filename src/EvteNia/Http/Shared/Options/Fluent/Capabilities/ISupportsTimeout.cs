namespace EvteNia.Http.Shared.Options.Fluent.Capabilities;

/// <summary>
///     Adds timeout configuration capability to a builder.
/// </summary>
public interface ISupportsTimeout<TBuilder> where TBuilder : ISupportsTimeout<TBuilder>
{
    /// <summary>
    ///     Configure a default timeout for all requests.
    /// </summary>
    TBuilder WithTimeout(double seconds);

    /// <summary>
    ///     Configure detailed timeout phases.
    /// </summary>
    /// <param name="connect">Connection timeout.</param>
    /// <param name="read">Read timeout.</param>
    /// <param name="write">Write timeout.</param>
    /// <param name="pool">Pool timeout.</param>
    TBuilder WithTimeout(double? connect, double? read, double? write = null, double? pool = null);
}
