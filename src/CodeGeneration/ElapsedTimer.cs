/*
 * Measures elapsed time between StartTiming and StopTiming; each start replaces the stopwatch, and
 * before any start the elapsed time reads 0.
 */
using System.Diagnostics;
using App.Services;

namespace CodeGeneration
{
    internal class ElapsedTimer : ITimingTracker
    {
        private Stopwatch stopwatch;
        public void StartTiming()
        {
            stopwatch = new Stopwatch();
            stopwatch.Start();
        }
        public void StopTiming()
        {
            stopwatch.Stop();
        }
        public long ElapsedMilliseconds
        {
            get { return stopwatch?.ElapsedMilliseconds ?? 0L; }
        }
    }
}
