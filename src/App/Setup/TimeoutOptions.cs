namespace App.Setup
{
    /// <summary>
    /// Client timeouts in seconds: one value for every phase, or a value per phase.
    /// </summary>
    internal class TimeoutOptions
    {
        public double? Seconds { get; set; }
        public double? Connect { get; set; }
        public double? Read { get; set; }
        public double? Write { get; set; }
        public double? Pool { get; set; }

        /// <summary>
        /// True when any timeout is set.
        /// </summary>
        public bool IsEnabled()
        {
            return Seconds.HasValue || Connect.HasValue || Read.HasValue || Write.HasValue || Pool.HasValue;
        }
    }
}
