using System.Text.RegularExpressions;

namespace SchemaGeneration
{
    /// <summary>
    /// Makes Java identifiers out of free text.
    /// </summary>
    internal static class StringHelper
    {
        /// <summary>
        /// Replaces each character that is not a letter, digit or underscore, and puts the
        /// replacement before a leading digit: "pet-store" gives "pet_store", "3d" gives "_3d".
        /// </summary>
        public static string Sanitize(string value, string replacement)
        {
            var sanitized = Regex.Replace(value, "[^A-Za-z0-9_]", replacement);
            return sanitized.Length > 0 && char.IsDigit(sanitized[0]) ? replacement + sanitized : sanitized;
        }

        public static string Sanitize(string value, char replacement)
        {
            return Sanitize(value, replacement.ToString());
        }
    }
}
