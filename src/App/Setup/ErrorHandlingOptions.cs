/*
 * Holds the error-handling mode and a map from response status code to a StatusAction.
 */
using System.Collections.Generic;

namespace App.Setup
{
    internal class ErrorHandlingOptions
    {
        public ErrorHandlingMode Mode { get; set; }

        private readonly Dictionary<int, StatusAction> _statusHandlers = new Dictionary<int, StatusAction>();

        /// <summary>
        /// Returns the inner dictionary itself, so entries added through it persist.
        /// </summary>
        public IDictionary<int, StatusAction> GetStatusHandlers()
        {
            return _statusHandlers;
        }
    }
}
