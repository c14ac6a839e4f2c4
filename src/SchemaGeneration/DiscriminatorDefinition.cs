using System.Collections.Generic;

namespace SchemaGeneration
{
    /// <summary>
    /// A discriminator: the property that names the subtype and the value-to-schema mapping.
    /// </summary>
    internal class DiscriminatorDefinition
    {
        private Dictionary<string, string> _mapping = new();

        public string? PropertyName { get; init; }

        public void Mapping(Dictionary<string, string> value)
        {
            _mapping = value;
        }

        public Dictionary<string, string> Mapping()
        {
            return _mapping;
        }
    }
}
