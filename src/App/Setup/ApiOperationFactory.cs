using System.Collections.Generic;
using System.Linq;
using Builders;
using Converters;
using Facades;
using SchemaGeneration;

namespace App.Setup
{
    /// <summary>
    /// Turns the loader's operations into the operation model the client generators read: the
    /// request body leaves the parameters, each parameter gets its Java type and names, and the
    /// response becomes the return type through the response converters.
    /// </summary>
    internal class ApiOperationFactory
    {
        private readonly OperationTypeResolver _typeResolver;
        private readonly INamingService _namingService;
        private readonly IUnionConverter _unionConverter;
        private readonly IResponseConverter _collectionConverter;
        private readonly IArrayDictionaryConverter _arrayDictionaryConverter;

        public ApiOperationFactory(OperationTypeResolver typeResolver, INamingService namingService, IUnionConverter unionConverter,
            IResponseConverter collectionConverter, IArrayDictionaryConverter arrayDictionaryConverter)
        {
            _typeResolver = typeResolver;
            _namingService = namingService;
            _unionConverter = unionConverter;
            _collectionConverter = collectionConverter;
            _arrayDictionaryConverter = arrayDictionaryConverter;
        }

        /// <summary>
        /// Every parameter is normalized here, so its Java variable name is valid whatever its
        /// type ("X-Request-Id" becomes "xRequestId").
        /// </summary>
        public ApiOperation Create(OperationContext operation)
        {
            var parameters = operation.Parameters
                .Where(p => p.Location != ParameterLocation.Body)
                .Select(p => new OperationParameter(p.Name, p.Location, p.Required, _typeResolver.ConvertProperty(p.ExplicitSchema)))
                .ToList();
            foreach (var parameter in parameters)
            {
                ParameterNameNormalizer.EnsureNormalized(parameter, _namingService);
            }

            var body = operation.Parameters.FirstOrDefault(p => p.Location == ParameterLocation.Body);
            var requestBody = body == null ? null : new RequestBody(_typeResolver.ConvertProperty(body.ExplicitSchema));
            return new ApiOperation(operation.ServiceTag, operation.OperationId, operation.HttpMethod, operation.Path,
                parameters, requestBody, ConvertResponse(operation.Response))
            {
                Summary = operation.Summary,
                Description = operation.Description
            };
        }

        /// <summary>
        /// A response without content gives an empty result, which stands for void. Otherwise the
        /// first converter that handles the response gives the result; a union keeps its members
        /// but, like a response no converter handles, takes its Java type from its schema.
        /// </summary>
        private ConversionResult ConvertResponse(ResponseDescriptor? response)
        {
            if (response == null || string.IsNullOrEmpty(response.ExplicitSchema.TypeName()))
            {
                return new ConversionResult();
            }

            var schema = response.ExplicitSchema.TypeSchema;
            var result = _unionConverter.Convert(response, new HashSet<FileOutput>(), new HashSet<string>(), new HashSet<string>())
                ?? _collectionConverter.Convert(response)
                ?? (schema != null ? _arrayDictionaryConverter.Convert(schema, response) : null)
                ?? new ConversionResult { MediaType = response.MediaType, IsConverted = true, Description = response.Description ?? string.Empty };
            if (result.Value == null && result.Binding == null && result.ClrType == null)
            {
                result.Value = _typeResolver.ConvertProperty(response.ExplicitSchema);
            }

            return result;
        }
    }
}
