using System;
using EvteNia.Http.Shared;

namespace SchemaGeneration
{
    /// <summary>
    /// Settings every client generator shares: the method naming rule, the options-object
    /// threshold (0 means off) and the service suffix.
    /// </summary>
    internal class ClientOptionsBase
    {
        private int _optionsObjectThreshold;
        private string? _clientSuffix;

        public Func<IMethodNameContext, string>? MethodNamesRule { get; set; }

        public int GetOptionsObjectThreshold()
        {
            return _optionsObjectThreshold;
        }

        public void SetOptionsObjectThreshold(int value)
        {
            _optionsObjectThreshold = value;
        }

        public string? GetClientSuffix()
        {
            return _clientSuffix;
        }

        public void SetClientSuffix(string? value)
        {
            _clientSuffix = value;
        }
    }
}
