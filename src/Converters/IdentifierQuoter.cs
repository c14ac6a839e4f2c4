using App.Bindings;

namespace Converters
{
    /// <summary>
    /// Quotes identifiers that cannot be written as plain names.
    /// </summary>
    internal class IdentifierQuoter : IHttpMethodMapper
    {
        private static readonly char[] SpecialCharacters =
        {
            '+', '-', ' ', '/', '\\', '*', '@', ':', '{', '}', '[', ']', '(', ')', '!', '?',
            '#', '%', '^', '&', '=', '|', '<', '>', ',', ';', '\'', '"', '`', '~'
        };

        /// <summary>
        /// Wrap the name in single quotes if it contains special characters or dots
        /// </summary>
        public string QuoteIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;

            // Dots are checked here as well, because '.' is not in SpecialCharacters and
            // NeedsQuoting alone does not catch it. For example "a.b" gives "'a.b'".
            if (NeedsQuoting(name) || name.Contains("."))
                return "'" + name.Replace("\\", "\\\\").Replace("'", "\\'") + "'";

            return name;
        }

        /// <summary>
        /// Check whether the name contains special characters or starts with a digit
        /// </summary>
        public bool NeedsQuoting(string name)
        {
            // A null name throws here. A leading digit needs quoting, but a digit anywhere else
            // does not.
            return name.IndexOfAny(SpecialCharacters) >= 0 ||
                   (name.Length > 0 && char.IsDigit(name[0]));
        }
    }
}
