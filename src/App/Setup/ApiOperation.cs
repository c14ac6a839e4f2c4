using System.Collections.Generic;
using SchemaGeneration;

namespace App.Setup
{
    /// <summary>
    /// One operation as the client generators read it: where it lives, its parameters, its request
    /// body and its return type. Built from the loader's OperationContext by ApiOperationFactory.
    /// </summary>
    internal class ApiOperation
    {
        private readonly string? _tag;
        private readonly string? _operationId;
        private readonly string? _httpMethod;
        private readonly string? _path;
        private readonly List<OperationParameter> _parameters;
        private readonly ConversionResult _returnType;
        private readonly Dictionary<string, string> _extensions = new Dictionary<string, string>();

        public ApiOperation(string? tag, string? operationId, string? httpMethod, string? path,
            List<OperationParameter> parameters, RequestBody? requestBody, ConversionResult returnType)
        {
            _tag = tag;
            _operationId = operationId;
            _httpMethod = httpMethod;
            _path = path;
            _parameters = parameters;
            RequestBody = requestBody;
            _returnType = returnType;
        }

        public string? Summary { get; set; }

        public string? Description { get; set; }

        /// <summary>
        /// The request body; the body is not among the parameters.
        /// </summary>
        public RequestBody? RequestBody { get; }

        public string? GetTag()
        {
            return _tag;
        }

        public string? GetOperationId()
        {
            return _operationId;
        }

        public string? GetHttpMethod()
        {
            return _httpMethod;
        }

        public string? GetPath()
        {
            return _path;
        }

        public IEnumerable<OperationParameter> GetParameters()
        {
            return _parameters;
        }

        /// <summary>
        /// Never null; a result with no type at all stands for a void method.
        /// </summary>
        public ConversionResult GetReturnType()
        {
            return _returnType;
        }

        /// <summary>
        /// Values the generators attach to the operation, e.g. "JavaMethodName".
        /// </summary>
        public IDictionary<string, string> GetExtensions()
        {
            return _extensions;
        }
    }
}
