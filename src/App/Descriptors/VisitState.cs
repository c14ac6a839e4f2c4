using CodeGen;
using System.Collections.Generic;

namespace App.Descriptors
{
    /// <summary>
    /// Schema information for a type being emitted
    /// </summary>
    internal class VisitState
    {
        /// <summary>
        /// Non-null placeholders; a caller must set Schema and Name before the state reaches an
        /// emitter.
        /// </summary>
        public Facades.SchemaNode Schema { get; set; } = null!;
        public string Name { get; set; } = null!;
        public bool IsNullable { get; set; }

        /// <summary>
        /// Collection of type descriptors
        /// </summary>
        public List<TypeDescriptor> Properties { get; set; } = new List<TypeDescriptor>();
    }
}
