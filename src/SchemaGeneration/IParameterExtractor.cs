using System.Collections.Generic;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IParameterExtractor
    {
        List<ParameterDescriptor> Extract(OpenApiOperation operation);

        PropertyDefinition DescribeSchema(OpenApiSchema? schema);

        /// <summary>
        /// The JSON media type of a content map, else its first one, with the description of its
        /// schema; null for empty content.
        /// </summary>
        PropertyDefinition? DescribeContent(IDictionary<string, OpenApiMediaType>? content, out string? mediaType);
    }
}
