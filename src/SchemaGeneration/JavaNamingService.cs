using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SchemaGeneration
{
    /// <summary>
    /// Java names for parameters: camelCase over any run of characters that cannot stand in an
    /// identifier, "_" before a leading digit or a Java keyword.
    /// </summary>
    internal class JavaNamingService : INamingService
    {
        private static readonly HashSet<string> s_keywords = new HashSet<string>
        {
            "abstract", "assert", "boolean", "break", "byte", "case", "catch", "char", "class", "const",
            "continue", "default", "do", "double", "else", "enum", "extends", "false", "final", "finally",
            "float", "for", "goto", "if", "implements", "import", "instanceof", "int", "interface", "long",
            "native", "new", "null", "package", "private", "protected", "public", "return", "short", "static",
            "strictfp", "super", "switch", "synchronized", "this", "throw", "throws", "transient", "true", "try",
            "void", "volatile", "while", "var", "record", "yield"
        };

        /// <summary>
        /// "X-Request-Id" gives "xRequestId", "filter[name]" gives "filterName", "user_id" gives
        /// "userId" and "class" gives "_class".
        /// </summary>
        public string ToVariableName(string name)
        {
            var parts = Regex.Split(name ?? string.Empty, "[^A-Za-z0-9]+").Where(part => part.Length > 0).ToList();
            if (parts.Count == 0)
            {
                return "value";
            }

            var variable = char.ToLowerInvariant(parts[0][0]) + parts[0].Substring(1)
                + string.Concat(parts.Skip(1).Select(part => char.ToUpperInvariant(part[0]) + part.Substring(1)));
            return char.IsDigit(variable[0]) || s_keywords.Contains(variable) ? "_" + variable : variable;
        }
    }
}
