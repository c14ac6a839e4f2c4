using System;
using System.Linq;
using App.Bindings;
using App.Descriptors;
using Facades;

namespace Converters
{
    /// <summary>
    /// Naming conventions and schema reference helpers.
    /// </summary>
    internal class SchemaNameConverter : IDiagnostics, INameProvider
    {
        private readonly ConversionContext conversionContext;
        private readonly IOperationNamer operationNamer;

        public SchemaNameConverter(ConversionContext conversionContext, IOperationNamer operationNamer)
        {
            this.conversionContext = conversionContext;
            this.operationNamer = operationNamer;
        }

        #region Naming Conventions Implementation

        /// <summary>
        /// Convert to PascalCase (for all identifiers)
        /// </summary>
        public string ToPascalCase(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
                
            // Handle PascalCase conversion (both classes and properties)
            var words = name.Split(new[] { '_', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length > 0)
                    words[i] = char.ToUpperInvariant(words[i][0]) + words[i].Substring(1);
            }
            
            // If the name held nothing but separators, every word is dropped and the result is an
            // empty string, not null.
            return string.Join("", words);
        }

        /// <summary>
        /// Convert to kebab case (for file naming)
        /// </summary>
        public string ToKebabCase(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
                
            var result = new System.Text.StringBuilder();
            
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                
                // Add dash before uppercase letters that are not at the start
                if (i > 0 && char.IsUpper(c))
                {
                    result.Append('-');
                }
                
                result.Append(char.ToLowerInvariant(c));
            }
            
            return result.ToString();
        }

        /// <summary>
        /// Convert to underscore case (for module naming)
        /// </summary>
        public string ToSnakeCase(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
                
            var result = new System.Text.StringBuilder();
            
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                
                // Add underscore before uppercase letters that are not at the start
                if (i > 0 && char.IsUpper(c))
                {
                    result.Append('_');
                }
                
                result.Append(char.ToLowerInvariant(c));
            }
            
            return result.ToString();
        }

        /// <summary>
        /// Convert type name to convention (PascalCase)
        /// </summary>
        public string ToTypeName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            
            // First convert to PascalCase
            name = operationNamer.ToPascalCase(name);
            
            // Replace problematic symbols with English words
            name = name
                .Replace("@", "At")
                .Replace("%", "Percent")
                .Replace("&", "And")
                .Replace("*", "Star")
                .Replace("+", "Plus")
                .Replace("=", "Equals")
                .Replace("|", "Or")
                .Replace(".", "_");
            
            // If after replacement the name is empty, use a fallback
            if (string.IsNullOrWhiteSpace(name))
                return "UnnamedType";
            
            // If starts with digit, prepend "Type"
            if (char.IsDigit(name[0]))
            {
                // Handle common HTTP status codes with semantic names
                if (name.Length == 3 && int.TryParse(name, out int httpCode))
                {
                    return httpCode switch
                    {
                        400 => "BadRequest",
                        401 => "Unauthorized",
                        403 => "Forbidden",
                        404 => "NotFound",
                        409 => "Conflict",
                        422 => "UnprocessableEntity",
                        500 => "InternalServerError",
                        502 => "BadGateway",
                        503 => "ServiceUnavailable",
                        _ => $"HttpStatus{httpCode}"
                    };
                }
                
                return "Type" + name;
            }
            
            // If contains dots, convert each part separately and join them
            if (name.Contains('.'))
            {
                var parts = name.Split('.');
                return string.Join("", parts.Select(p => ToPascalCase(p)));
            }
            
            // Ensure PascalCase for all type names - handle underscores
            if (name.Contains('_') || name.Contains('-') || name.Contains(' '))
            {
                // This branch is reached for names holding underscores, including those made from
                // dots, so "a.b" ends as "AB" here. The split drops the underscores.
                return ToPascalCase(name);
            }
            
            // For simple names without underscores, ensure PascalCase
            if (name.Length > 0 && char.IsLower(name[0]))
            {
                // This uses culture-sensitive char.ToUpper, unlike the invariant upper-casing used
                // elsewhere in this class.
                return char.ToUpper(name[0]) + name.Substring(1);
            }
            
            // Preserve mixed case names (already correct)
            return name;
        }

        /// <summary>
        /// Convert type name to its deleted form (Deleted prefix)
        /// </summary>
        public string ToDeletedName(string name)
        {
            return "Deleted" + name;
        }

        /// <summary>
        /// Map primitive type names to TypeScript types, other names to PascalCase
        /// </summary>
        public string ToTypeScriptType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName)) return typeName;
            
            // Map primitive types
            var lower = typeName.ToLowerInvariant();
            // Matching is case-insensitive, so "Integer" maps to "number". Any name not listed
            // gets PascalCase and keeps its own casing after the first letter.
            return lower switch
            {
                "string" => "string",
                "number" => "number",
                "integer" => "number",
                "boolean" => "boolean",
                "object" => "object",
                "array" => "any[]",
                "any" => "any",
                "unknown" => "unknown",
                "void" => "void",
                "never" => "never",
                _ => ToPascalCase(typeName)
            };
        }

        /// <summary>
        /// Check if a name refers to an existing definition
        /// </summary>
        public bool HasSchemaReference(string name)
        {
            // A null or empty name throws here, because name[0] is read without a check. The key
            // lower-cases only the first letter, so "Pet" looks up "#/components/schemas/pet".
            var refKey = $"#/components/schemas/{char.ToLowerInvariant(name[0])}{name.Substring(1)}";
            // A name counts as known if it has a schema entry, or if a primitive or extension type
            // is registered under exactly this display name (case-sensitive).
            return conversionContext.SchemaValues.ContainsKey(refKey) ||
                   conversionContext.PrimitiveTypes.Any(u => u.Value.Item1 == name) ||
                   conversionContext.ExtensionTypes.Any(u => u.Value.Item1 == name);
        }

        /// <summary>
        /// The type name of a union schema: its name in PascalCase.
        /// </summary>
        public string GetName(SchemaNode schema)
        {
            return ToTypeName(schema.Name);
        }

        #endregion
    }
}
