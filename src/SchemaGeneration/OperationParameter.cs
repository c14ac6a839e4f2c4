using Builders;

namespace SchemaGeneration
{
    /// <summary>
    /// A path, query, header or cookie parameter of an operation, with the names the generators
    /// give it and its type.
    /// </summary>
    internal class OperationParameter
    {
        private readonly ParameterLocation _location;
        private readonly bool _required;
        private readonly ConvertedValue? _schemaType;
        private string? _templateReference;

        public OperationParameter(string name, ParameterLocation location, bool required, ConvertedValue? schemaType)
        {
            Name = name;
            _location = location;
            _required = required;
            _schemaType = schemaType;
        }

        /// <summary>
        /// The name in the specification, which the request carries.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The name before any conversion; set when the parameter is normalized.
        /// </summary>
        public string? OriginalName { get; set; }

        /// <summary>
        /// The name after the naming conventions.
        /// </summary>
        public string? ConvertedName { get; set; }

        /// <summary>
        /// The Java variable that holds the value in the method.
        /// </summary>
        public string? VariableName { get; set; }

        public ParameterLocation GetLocation()
        {
            return _location;
        }

        public bool IsRequired()
        {
            return _required;
        }

        /// <summary>
        /// The Java type of the parameter, as a type template.
        /// </summary>
        public ConvertedValue? GetSchemaType()
        {
            return _schemaType;
        }

        /// <summary>
        /// The placeholder the method signature uses for the type, e.g. "$paramIdType".
        /// </summary>
        public string? GetTemplateReference()
        {
            return _templateReference;
        }

        public void SetTemplateReference(string? value)
        {
            _templateReference = value;
        }
    }
}
