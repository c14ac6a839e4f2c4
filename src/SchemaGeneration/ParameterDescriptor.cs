using Facades;

namespace SchemaGeneration
{
    /// <summary>
    /// One parameter of an operation, or its request body, with its type linked to the registry.
    /// </summary>
    internal class ParameterDescriptor
    {
        public string Name { get; set; } = "";

        public ParameterLocation Location { get; set; }

        public bool Required { get; set; }

        /// <summary>For the request body, the media type chosen.</summary>
        public string? MediaType { get; set; }

        public PropertyDefinition ExplicitSchema { get; set; } = new();
    }
}
