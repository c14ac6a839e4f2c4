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

        public Func<IOperationContext, bool>? OperationFilter { get; set; }

        public Func<IHeaderFilterContext, bool>? HeaderFilter { get; set; }
    }
}
