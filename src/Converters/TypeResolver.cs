using System;
using Facades;

namespace Converters
{
    /// <summary>
    /// Maps OpenAPI primitives to CLR types; the engine writes those as Java types (Integer, Long,
    /// Double, Boolean, String, LocalDate, LocalDateTime, UUID, Object).
    /// </summary>
    internal class TypeResolver
    {
        /// <summary>
        /// The format decides within a type: "integer" with "int64" gives long, "string" with
        /// "uuid" gives Guid. Without a type, e.g. for a named primitive component, the format
        /// alone decides; an unknown type gives object.
        /// </summary>
        public Type Resolve(string? type, string? format)
        {
            switch (type ?? TypeOfFormat(format))
            {
                case "integer":
                    return format == "int64" ? typeof(long) : typeof(int);
                case "number":
                    return format == "float" ? typeof(float) : typeof(double);
                case "boolean":
                    return typeof(bool);
                case "string":
                    return format == "date" ? typeof(DateOnly) : format == "date-time" ? typeof(DateTime) : format == "uuid" ? typeof(Guid) : typeof(string);
                case "Date":
                    return typeof(DateTime);
                default:
                    return typeof(object);
            }
        }

        /// <summary>
        /// The type of a primitive node: a registry primitive ("integer", "string", ...) by its
        /// name, a primitive component by its format.
        /// </summary>
        public Type ResolveType(SchemaNode schema)
        {
            return schema.Key.StartsWith("#/")
                ? Resolve(null, schema.Descriptor?.Default)
                : Resolve(schema.Name, null);
        }

        private static string? TypeOfFormat(string? format)
        {
            switch (format)
            {
                case "int32":
                case "int64":
                    return "integer";
                case "float":
                case "double":
                    return "number";
                case "date":
                case "date-time":
                case "uuid":
                    return "string";
                default:
                    return null;
            }
        }
    }
}
