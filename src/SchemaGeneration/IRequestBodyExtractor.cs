using System.Collections.Generic;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IRequestBodyExtractor
    {
        /// <summary>
        /// The parameters of an operation, its request body last as a parameter in Body.
        /// </summary>
        List<ParameterDescriptor> Extract(OpenApiOperation operation);
    }
}
