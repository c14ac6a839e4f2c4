using System.Collections.Generic;

namespace App.Setup
{
    /// <summary>
    /// Retry policy. Defaults: 3 total attempts, 0.5s base delay, 60s max delay, retry on
    /// 429/502/503/504.
    /// </summary>
    internal class RetryOptions
    {
        public int MaxAttempts { get; set; } = 3;
        public double BaseDelaySeconds { get; set; } = 0.5;
        public double MaxDelaySeconds { get; set; } = 60;
        public List<int> RetryStatusCodes { get; set; } = new List<int> { 429, 502, 503, 504 };

        /// <summary>
        /// Attempts include the first request, so one attempt means no retry.
        /// </summary>
        public bool IsEnabled()
        {
            return MaxAttempts > 1;
        }
    }
}
