using System.Collections.Generic;
using System.Linq;
using Facades;

namespace App.Descriptors
{
    /// <summary>
    /// The generic component families of the document, such as paged collections that differ only
    /// in their item type.
    /// </summary>
    internal class OpenApiDocument2
    {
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
        }
    }
}
