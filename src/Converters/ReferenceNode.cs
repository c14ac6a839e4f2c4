using Facades;
using SchemaGeneration;

namespace Converters
{
    /// <summary>
    /// One member type of a union as its schema names it: the registry key, e.g.
    /// "#/components/schemas/Pet" or "string", and the node the key resolves to, if any.
    /// </summary>
    internal class ReferenceNode
    {
        private readonly string key;
        private readonly SchemaNode? target;

        public ReferenceNode(string key, SchemaNode? target)
        {
            this.key = key;
            this.target = target;
        }

        public string GetKey()
        {
            return key;
        }

        /// <summary>
        /// The type name the key gives, e.g. "Pet" or "string".
        /// </summary>
        public string GetName()
        {
            return NameFormatter.ExtractTypeNameFromReference(key);
        }

        public SchemaNode? GetTarget()
        {
            return target;
        }
    }
}
