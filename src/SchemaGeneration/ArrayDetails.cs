using Facades;

namespace SchemaGeneration
{
    /// <summary>
    /// The item type and constraints of an array node.
    /// </summary>
    internal class ArrayDetails
    {
        public string? ItemTypeName { get; set; }

        /// <summary>The node ItemTypeName resolves to.</summary>
        public SchemaNode? ItemSchema { get; set; }

        /// <summary>For arrays of maps, the map value type.</summary>
        public string? DictionaryValueTypeName { get; set; }

        public bool Nullable { get; set; }

        public int? MinItems { get; set; }

        public int? MaxItems { get; set; }

        public bool? UniqueItems { get; set; }

        public object? DefaultValue { get; set; }
    }
}
