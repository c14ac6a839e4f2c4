using Facades;

namespace SchemaGeneration
{
    /// <summary>
    /// The success response of an operation, with its type linked to the registry.
    /// </summary>
    internal class ResponseDescriptor
    {
        public string StatusCode { get; set; } = "";

        public string? MediaType { get; set; }

        public string? Description { get; set; }

        public PropertyDefinition ExplicitSchema { get; set; } = new();
    }
}
