namespace App.Services;

/// <summary>
/// Measures how long a step takes.
/// </summary>
internal interface ITimingTracker
{
    void StartTiming();

    void StopTiming();

    long ElapsedMilliseconds { get; }
}
