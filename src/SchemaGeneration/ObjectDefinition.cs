/*
 * Holds one object schema's properties, required names, additionalProperties settings,
 * property-count bounds, default value, nullability and discriminator.
 */
using System.Collections.Generic;
using Facades;

namespace SchemaGeneration
{
    /// <summary>
    /// The properties and object-level constraints of an object node.
    /// </summary>
    internal class ObjectDefinition
    {
        /// <summary>
        /// Properties and Required start as empty collections, so readers need no null check unless
        /// a setter assigns null.
        /// </summary>
        public Dictionary<string, PropertyDefinition> Properties { get; set; } = new();

        public List<string> Required { get; set; } = new();

        /// <summary>
        /// Nullable, so an unset value stays distinct from an explicit false.
        /// </summary>
        public bool? AdditionalPropertiesAllowed { get; set; }

        public string? AdditionalPropertiesType { get; set; }

        public int? MinProperties { get; set; }

        public int? MaxProperties { get; set; }

        public object? DefaultValue { get; set; }

        public bool Nullable { get; set; }

        public DiscriminatorDefinition? Discriminator { get; set; }
    }
}
