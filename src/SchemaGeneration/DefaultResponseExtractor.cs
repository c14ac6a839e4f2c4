/*
 * Picks one response per operation and describes its content through the injected parameter
 * extractor. It returns the chosen status code, media type, description and schema description.
 */
using System.Linq;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Takes the first 2xx response by status code, else "default"; null when there is neither.
    /// </summary>
    internal class DefaultResponseExtractor : ResponseExtractor
    {
        private readonly IParameterExtractor _parameterExtractor;

        public DefaultResponseExtractor(IParameterExtractor parameterExtractor)
        {
            _parameterExtractor = parameterExtractor;
        }

        public override ResponseDescriptor? Extract(OpenApiOperation operation)
        {
            // Keys are ordered as strings, so with "204", "200" and "default" present, "200" wins.
            // "default" is used only when no key starts with "2".
            var status = operation.Responses.Keys.Where(k => k.StartsWith("2")).OrderBy(k => k).FirstOrDefault()
                ?? operation.Responses.Keys.FirstOrDefault(k => k == "default");
            if (status == null)
                return null;

            var response = operation.Responses[status];
            var schema = _parameterExtractor.DescribeContent(response.Content, out var mediaType);
            // Empty content still yields a descriptor, with an empty PropertyDefinition as
            // ExplicitSchema, so that schema is never null.
            return new ResponseDescriptor
            {
                StatusCode = status,
                MediaType = mediaType,
                Description = response.Description,
                ExplicitSchema = schema ?? new Facades.PropertyDefinition()
            };
        }
    }
}
