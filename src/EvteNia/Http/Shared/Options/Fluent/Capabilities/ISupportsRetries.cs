namespace EvteNia.Http.Shared.Options.Fluent.Capabilities;

/// <summary>
///     Adds retry capability to a builder.
/// </summary>
public interface ISupportsRetries<TBuilder> where TBuilder : ISupportsRetries<TBuilder>
{
    /// <summary>
    ///     Enable retry with defaults.
    /// </summary>
    /// <remarks>
    ///     Defaults: 3 total attempts, 0.5s base delay, 60s max delay, retry on 429/502/503/504.
    /// </remarks>
    TBuilder WithRetries();

    /// <summary>
    ///     Enable retry with custom max attempts.
    /// </summary>
    /// <param name="maxAttempts">Total attempts including initial request.</param>
    TBuilder WithRetries(int maxAttempts);

    /// <summary>
    ///     Configure detailed retry behavior.
    /// </summary>
    /// <param name="maxAttempts">Total attempts including initial request.</param>
    /// <param name="baseDelaySeconds">Base delay for exponential backoff.</param>
    /// <param name="maxDelaySeconds">Maximum delay cap.</param>
    /// <param name="retryStatusCodes">HTTP status codes that trigger retry.</param>
    TBuilder WithRetries(int maxAttempts, double baseDelaySeconds, double maxDelaySeconds, params int[] retryStatusCodes);
}
