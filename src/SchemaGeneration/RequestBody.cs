using Builders;

namespace SchemaGeneration
{
    /// <summary>
    /// The request body of an operation; the method takes it as "requestBody".
    /// </summary>
    internal class RequestBody
    {
        private readonly ConvertedValue? _schemaType;

        public RequestBody(ConvertedValue? schemaType)
        {
            _schemaType = schemaType;
        }

        public ConvertedValue? GetSchemaType()
        {
            return _schemaType;
        }
    }
}
