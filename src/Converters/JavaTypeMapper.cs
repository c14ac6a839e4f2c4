/*
 * Checks names against four fixed, case-insensitive lists: Java built-ins, java.lang types, Spring
 * annotations and stereotypes, and Jackson classes. It renames model names that collide with the
 * last three. Separate methods test each list, map a few format names to Java types, and enumerate
 * the names that count as reserved.
 */
using App.Descriptors;
using System;
using System.Collections.Generic;

namespace Converters
{
    internal class JavaTypeMapper : ITypeMapper
    {
        /// <summary>
        /// Besides boxed primitives, this list holds java.time, collection, UUID, URI and URL
        /// names. It backs only IsJavaBuiltinType and is not part of EnumerateReservedNames.
        /// </summary>
        private static readonly HashSet<string> s_primitiveNames = new(StringComparer.OrdinalIgnoreCase)
        {
            "String",
            "Integer",
            "Long",
            "Double",
            "Float",
            "Boolean",
            "Byte",
            "Short",
            "Character",
            "Object",
            "Void",
            "BigDecimal",
            "BigInteger",
            "LocalDate",
            "LocalDateTime",
            "LocalTime",
            "OffsetDateTime",
            "ZonedDateTime",
            "Instant", "Duration",
            "List",
            "Set",
            "Map", "Collection", "Optional", "UUID", "URI", "URL"
        };

        private static readonly HashSet<string> s_jacksonNames = new(StringComparer.OrdinalIgnoreCase)
        {
            "ObjectMapper", "JsonNode", "ObjectNode", "ArrayNode", "JsonParser", "JsonGenerator", "JsonFactory", "JsonProperty", "JsonIgnore", "JsonInclude", "TypeReference", "JavaType", "ObjectReader", "ObjectWriter"
        };

        private static readonly HashSet<string> s_springNames = new(StringComparer.OrdinalIgnoreCase)
        {
            "Bean", "Component", "Service", "Repository", "Controller", "Configuration", "Autowired", "Value", "Qualifier", "Model", "View", "ModelAndView", "RequestMapping", "RestController", "RequestBody", "ResponseBody", "PathVariable", "RequestParam", "RequestHeader", "Entity", "Id", "Column", "Table", "JoinColumn", "Principal", "Authentication", "Credentials"
        };

        private static readonly HashSet<string> s_javaLangNames = new(StringComparer.OrdinalIgnoreCase)
        {
            "Object",
            "Class",
            "String",
            "Integer",
            "Long",
            "Double",
            "Float",
            "Boolean",
            "Byte",
            "Short",
            "Character",
            "Void",
            "List",
            "Map",
            "Set",
            "Number",
            "Enum",
            "Exception",
            "Error",
            "Throwable"
        };

        public bool IsJavaBuiltinType(string name) => s_primitiveNames.Contains(name);

        /// <summary>
        /// Returns null for every name.
        /// </summary>
        public Type MapToClrType(string name) => null;

        public string MapFormatToType(string name)
        {
            // Unlike the sets, the switch compares exactly, so "blob" maps to null while "Blob"
            // maps to "byte[]"; unknown formats also give null.
            return name switch
            {
                "Blob" => "byte[]",
                "File" => "MultipartFile",
                "FormData" => "MultiValueMap<String, Object>",
                "ArrayBuffer" => "byte[]",
                _ => null,
            };
        }

        public bool IsJavaLangType(string name) => s_javaLangNames.Contains(name);

        /// <summary>
        /// Checks java.lang first, then Spring, then Jackson, and keeps the caller's spelling:
        /// "Class" gives "ClassModel", "service" gives "serviceDto", and "Pet", on no list, gives
        /// null.
        /// </summary>
        public string ToModelTypeName(string name)
        {
            if (s_javaLangNames.Contains(name)) return name + "Model";
            if (s_springNames.Contains(name)) return name + "Dto";
            if (s_jacksonNames.Contains(name)) return name + "Model";
            return null;
        }

        public bool IsJacksonType(string name) => s_jacksonNames.Contains(name);

        public bool IsSpringAnnotation(string name) => s_springNames.Contains(name);

        /// <summary>
        /// Lazily yields the java.lang, Spring and Jackson names in that order, walking the static
        /// sets again on each enumeration.
        /// </summary>
        public IEnumerable<string> EnumerateReservedNames()
        {
            foreach (var name in s_javaLangNames)
            {
                yield return name;
            }

            foreach (var name in s_springNames)
            {
                yield return name;
            }

            foreach (var name in s_jacksonNames)
            {
                yield return name;
            }
        }
    }
}
