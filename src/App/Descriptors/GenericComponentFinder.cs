using System.Collections.Generic;
using System.Linq;
using Facades;

namespace App.Descriptors
{
    /// <summary>
    /// The generic component families of the document, such as paged collections that differ only
    /// in their item type.
    /// </summary>
    internal class GenericComponentFinder
    {
        /// <summary>
        /// Detecting the families among the models is off (OpenApiSettings.GetGenericComponents),
        /// so this is not reached.
        /// </summary>
        public IEnumerable<ComponentDefinition> FindComponents(Dictionary<string, SchemaNode> models)
        {
            throw new NotSupportedException("Generic component families are not detected.");
        }

        /// <summary>
        /// The family that the schema is a concrete member of, or null.
        /// </summary>
        public ComponentDefinition? FindComponent(SchemaNode schema, List<ComponentDefinition> components)
        {
            return components.FirstOrDefault(component => component.Schemas.Contains(schema));
        }

        /// <summary>
        /// One generic component: its name, the property that carries the type argument (e.g.
        /// "value") and the concrete schemas it stands for.
        /// </summary>
        internal class ComponentDefinition
        {
            public string ComponentName { get; set; } = "";

            public string PropertyName { get; set; } = "";

            public List<SchemaNode> Schemas { get; } = new();

            /// <summary>
            /// Whether the family's type parameter types its property; otherwise the property is
            /// written as an untyped member.
            /// </summary>
            public bool TypesProperty { get; set; }

            /// <summary>
            /// The key of the type a concrete schema gives the family's property: the type argument
            /// of its closing.
            /// </summary>
            public string? ArgumentKey(SchemaNode schema)
            {
                return schema.Object != null && schema.Object.Properties.TryGetValue(PropertyName, out var property)
                    ? property.TypeSchema?.Key
                    : null;
            }
        }
    }
}
