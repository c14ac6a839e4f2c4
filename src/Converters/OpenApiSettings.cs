using System;
using EvteNia.OpenApi.Models;

namespace Converters
{
    /// <summary>
    /// The OpenAPI options of one run: strict validation and the operation and header filters
    /// (a filter returning true keeps the item).
    /// </summary>
    internal class OpenApiSettings
    {
        private bool _enabled;

        public bool GetEnabled()
        {
            return _enabled;
        }

        public void SetEnabled(bool value)
        {
            _enabled = value;
        }

        /// <summary>
        /// Whether component families that differ only in one property's type are written as one
        /// generic class. No option turns it on, so every object schema gets a plain model class.
        /// </summary>
        public bool GetGenericComponents()
        {
            return false;
        }

        public Func<IOperationContext, bool>? OperationFilter { get; set; }

        public Func<IHeaderFilterContext, bool>? HeaderFilter { get; set; }
    }
}
