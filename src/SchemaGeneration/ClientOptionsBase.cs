using System;
using EvteNia.Http.Shared;

namespace SchemaGeneration
{
    /// <summary>
    /// Settings every client generator shares: the method naming rule and the options-object
    /// threshold (0 means off).
    /// </summary>
    internal class ClientOptionsBase
    {
        private int _optionsObjectThreshold;

        public Func<IMethodNameContext, string>? MethodNamesRule { get; set; }

        public int GetOptionsObjectThreshold()
        {
            return _optionsObjectThreshold;
        }

        public void SetOptionsObjectThreshold(int value)
        {
            _optionsObjectThreshold = value;
        }
    }
}
