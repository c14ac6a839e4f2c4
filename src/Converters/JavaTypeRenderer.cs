/*
 * Supplies the Java-side answers a type emitter asks for: the file extension, the names of shared
 * holder types, comment and null syntax, and how schema string formats map to Java types. Aliases
 * are emitted only as comments, and identifiers and values pass through unchanged. Discriminators,
 * custom unions and enum types are reported as unsupported.
 */
namespace Converters
{
    using App.Setup;
    using App.Descriptors;
    using System.Collections.Generic;
    using System.Linq;
    using System;

    /// <summary>
    /// Java-specific type renderer.
    /// </summary>
    internal class JavaTypeRenderer : EmitOptions
    {
        public string RenderInterface(string name, List<string> properties)
        {
            return $"interface {name} {{ }}";
        }

        public string RenderAlias(string name, string target)
        {
            // Type aliases are not supported and would be messy in Java
            return $"// Type alias: {name} = {target}";
        }

        /// <summary>
        /// Map aliases are likewise written only as a comment; for example, name Tags with key
        /// String and value Long gives // Type alias: Tags = Map&lt;String, Long&gt;.
        /// </summary>
        public string RenderMapAlias(string name, string keyType, string valueType)
        {
            return $"// Type alias: {name} = Map<{keyType}, {valueType}>";
        }

        /// <summary>
        /// Returns the name unchanged, whatever the capitalize and escapeKeywords flags say.
        /// </summary>
        public string FormatIdentifier(string name, bool capitalize, bool escapeKeywords = false) => name;

        /// <summary>
        /// Any list of member types collapses to Object; reading Count makes a null list throw
        /// NullReferenceException.
        /// </summary>
        public string RenderObjectType(List<string> types)
        {
            _ = types.Count;
            return "Object";
        }

        /// <summary>
        /// Java maps string formats to their own types (date, date-time, uuid).
        /// </summary>
        public bool DisableFormatMapping => false;

        /// <summary>
        /// Java has no replacement templates for type expressions, so every value is written as it
        /// is.
        /// </summary>
        public string RenderValue(string value, bool allowReplacement, bool isCompound) => value;

        public string FileExtension() => ".java";

        public string UnionTypesName() => "UnionTypes";

        public string AliasTypesName() => "AliasTypes";

        public string DictionaryTypesName() => "DictionaryTypes";

        public IEnumerable<string> GetImports(ClassificationFlag flag) => Enumerable.Empty<string>();

        public string NullLiteral() => "null";

        public string RenderComment(string text) => $"// {text}";

        /// <summary>
        /// The comparison against the mapped name ignores case, so typeName "uuid" matches schema
        /// type string with format uuid, which maps to UUID.
        /// </summary>
        public bool IsEquivalentType(string typeName, Type clrType, string schemaType, string format)
        {
            var mappedName = MapFormatType(clrType, schemaType, format);
            return string.Equals(typeName, mappedName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Format checks come first and win over the CLR type. With no format match, the CLR type's
        /// simple Name is used, or the schema type itself when clrType is null; for example, (null,
        /// "integer", "") gives "integer".
        /// </summary>
        private static string MapFormatType(Type? clrType, string schemaType, string format)
        {
            if (schemaType == "string" && format == "date-time") return "OffsetDateTime";
            if (schemaType == "string" && format == "date") return "LocalDate";
            if (schemaType == "string" && format == "uuid") return "UUID";

            return clrType?.Name ?? schemaType;
        }
        /// <summary>
        /// Returning false here and in the next two members tells callers to skip discriminators,
        /// custom unions and enum types for Java, and RenderCustomUnion yields null to match.
        /// </summary>
        public bool HasDiscriminator(string typeName, IReadOnlyCollection<string> propertyNames) => false;

        public bool SupportsCustomUnions() => false;

        public bool SupportsEnumTypes() => false;

        public string? RenderCustomUnion(string typeName, IReadOnlyList<ReferenceInfo> references) => null;
    }
}
