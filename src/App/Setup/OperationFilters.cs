/*
 * Holds an on/off flag and two optional predicates, one over operation contexts and one over
 * header filter contexts, behind get/set method pairs that store whatever they are given without
 * checks.
 */
using System;
using EvteNia.OpenApi.Models;

namespace App.Setup
{
    internal class OperationFilters
    {
        /// <summary>
        /// Stays false until SetEnabled is called with true.
        /// </summary>
        private bool _enabled;
        private Func<IOperationContext, bool>? _operationFilter;
        private Func<IHeaderFilterContext, bool>? _headerFilter;

        public bool GetEnabled()
        {
            return _enabled;
        }

        public void SetEnabled(bool value)
        {
            _enabled = value;
        }

        public Func<IOperationContext, bool>? GetOperationFilter()
        {
            return _operationFilter;
        }

        public void SetOperationFilter(Func<IOperationContext, bool>? value)
        {
            _operationFilter = value;
        }

        public Func<IHeaderFilterContext, bool>? GetHeaderFilter()
        {
            return _headerFilter;
        }

        public void SetHeaderFilter(Func<IHeaderFilterContext, bool>? value)
        {
            _headerFilter = value;
        }
    }
}
