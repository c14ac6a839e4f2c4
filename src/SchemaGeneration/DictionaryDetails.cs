using Facades;

namespace SchemaGeneration
{
    /// <summary>
    /// The value type of a dictionary schema (additionalProperties), linked to the registry.
    /// </summary>
    internal class DictionaryDetails
    {
        public SchemaNode? ValueSchema { get; set; }
    }
}
