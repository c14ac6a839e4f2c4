using Facades;

namespace Converters
{
    /// <summary>
    /// Tells what a reference key names.
    /// </summary>
    internal static class ReferenceNameHelper
    {
        /// <summary>
        /// Whether the key is that of a built-in primitive node ("string", "integer", "number",
        /// "boolean" or "Date") rather than of a schema.
        /// </summary>
        public static bool IsPrimitiveReference(string key)
        {
            return key is "string" or "integer" or "number" or "boolean" or "Date";
        }

        /// <summary>
        /// Whether the node is a built-in primitive node, which no union type is written for.
        /// </summary>
        public static bool IsSpecialType(SchemaNode schema)
        {
            return IsPrimitiveReference(schema.Key);
        }
    }
}
