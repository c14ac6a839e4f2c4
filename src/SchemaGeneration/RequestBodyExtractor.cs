/*
 * Appends an operation's request body, when it has one, to the parameters the parameter extractor
 * lists, as a Body parameter that keeps the chosen media type, the body's required flag and the
 * described schema.
 */
using System.Collections.Generic;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Adds the request body to the parameters, named after its type with a lower first letter
    /// ("Pet" gives "pet"), or "body" when its type has no registered name.
    /// </summary>
    internal class RequestBodyExtractor : IRequestBodyExtractor
    {
        private readonly TypeRegistry _typeRegistry;
        private readonly IParameterExtractor _parameterExtractor;

        public RequestBodyExtractor(TypeRegistry typeRegistry, IParameterExtractor parameterExtractor)
        {
            _typeRegistry = typeRegistry;
            _parameterExtractor = parameterExtractor;
        }

        public List<ParameterDescriptor> Extract(OpenApiOperation operation)
        {
            var parameters = _parameterExtractor.Extract(operation);
            var body = _parameterExtractor.DescribeContent(operation.RequestBody?.Content, out var mediaType);
            if (body == null)
                return parameters;

            // The registry is asked about the schema under the media type DescribeContent chose; a
            // missing schema, or one the registry has no key for, names the parameter "body".
            var key = operation.RequestBody!.Content[mediaType!].Schema is { } schema ? _typeRegistry.FindKey(schema) : null;
            var typeName = key == null ? "body" : NameFormatter.ExtractTypeNameFromReference(key);
            // The key "#/components/schemas/Pet" gives "Pet" and so the name "pet"; other pointers
            // give their segments joined with "_", with the first letter lowered the same way.
            parameters.Add(new ParameterDescriptor
            {
                Name = char.ToLowerInvariant(typeName[0]) + typeName.Substring(1),
                Location = ParameterLocation.Body,
                Required = operation.RequestBody.Required,
                MediaType = mediaType,
                ExplicitSchema = body
            });
            return parameters;
        }
    }
}
