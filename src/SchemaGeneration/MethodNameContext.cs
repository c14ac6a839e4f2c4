/*
 * Gives a method-naming routine one operation's data, the class it belongs to and its sibling
 * operations, all fixed at construction and exposed read-only. One constructor derives everything
 * from an ApiOperation, and the other takes prepared parts. Two nested classes adapt ApiOperation
 * data and a class name to the IOperationInfo and IHttpClientClass interfaces.
 */
using System;
using System.Collections.Generic;
using EvteNia.Http.Shared;
using App.Setup;

namespace SchemaGeneration
{
    /// <summary>
    /// Naming context for a single operation. Built from an operation, the list of sibling operations is empty.
    /// </summary>
    internal class MethodNameContext : IMethodNameContext
    {
        private readonly IOperationInfo _operationInfo;
        private readonly IHttpClientClass _serviceClass;
        private readonly IReadOnlyList<IOperationInfo> _allServiceOperations;
        private readonly string _defaultMethodName;

        public IOperationInfo CurrentOperation => _operationInfo;
        public IHttpClientClass ServiceClass => _serviceClass;
        public IReadOnlyList<IOperationInfo> AllServiceOperations => _allServiceOperations;
        public string DefaultMethodName => _defaultMethodName;

        public MethodNameContext(
            ApiOperation operation,
            string defaultMethodName)
        {
            _operationInfo = new OperationInfo(operation);
            // An operation without a tag falls into a class named "Default".
            _serviceClass = new HttpClientClassInfo(operation.GetTag() ?? "Default");
            _allServiceOperations = Array.Empty<IOperationInfo>();
            _defaultMethodName = defaultMethodName;
        }

        /// <summary>
        /// Stores the given references as they are, with no null checks; the caller supplies the
        /// sibling list.
        /// </summary>
        public MethodNameContext(
            IOperationInfo operationInfo,
            IHttpClientClass serviceClass,
            IReadOnlyList<IOperationInfo> allServiceOperations,
            string defaultMethodName)
        {
            _operationInfo = operationInfo;
            _serviceClass = serviceClass;
            _allServiceOperations = allServiceOperations;
            _defaultMethodName = defaultMethodName;
        }

        internal class OperationInfo : EvteNia.Http.Shared.IOperationInfo
        {
            private readonly string _operationId;
            private readonly string _httpMethod;
            private readonly string _summary;
            private readonly string _description;

            public string OperationId => _operationId;
            public string HttpMethod => _httpMethod;
            public string Summary => _summary;
            public string Description => _description;

            public OperationInfo(ApiOperation operation)
            {
                // A missing id, summary or description becomes an empty string, so these
                // properties never return null.
                _operationId = operation.GetOperationId() ?? string.Empty;
                // Upper-cased, so "post" becomes "POST", with "GET" when the method is absent.
                _httpMethod = operation.GetHttpMethod()?.ToUpperInvariant() ?? "GET";
                _summary = operation.Summary ?? string.Empty;
                _description = operation.Description ?? string.Empty;
            }
        }

        internal class HttpClientClassInfo : EvteNia.Http.Shared.IHttpClientClass
        {
            private readonly string _name;

            public string Name => _name;

            public HttpClientClassInfo(string name)
            {
                _name = name;
            }
        }
    }
}
