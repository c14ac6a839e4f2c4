namespace App.Bindings
{
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using SchemaGeneration;

    internal class IdentifierDeduplicator
    {
        private readonly INamingService sanitizer;

        public IdentifierDeduplicator(INamingService sanitizer)
        {
            this.sanitizer = sanitizer ?? throw new ArgumentNullException("sanitizer");
        }
    
        /// <summary>
        /// Resolves all property names locally within a single type: first property wins,
        /// subsequent colliding properties get a numeric suffix (MyProperty, MyProperty2, ...).
        /// </summary>
        public Dictionary<string, string> BuildUniqueNames(IEnumerable<string> names)
        {
            // Keys are the original names as given, so a repeated original name keeps only the
            // last clean name assigned to it.
            var uniqueNames = new Dictionary<string, string>();
            // Case is ignored because names differing only in case would still clash as
            // identifiers, so "id" and "Id" become Id and Id2.
            var usedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var item in names)
            {
                var cleanName = this.sanitizer.ToVariableName(item);
                var finalName = cleanName;
                var suffix = 2;

                // The loop also steps past suffixed names already taken, so if Foo and Foo2 exist,
                // a third Foo becomes Foo3 rather than clashing.
                while (usedNames.Contains(finalName))
                {
                    finalName = $"{cleanName}{suffix}";
                    suffix++;
                }

                usedNames.Add(finalName);
                uniqueNames[item] = finalName;
            }

            return uniqueNames;
        }

        /// <summary>
        /// Detects whether two distinct logical names sanitize to the same symbol within a type.
        /// </summary>
        public bool HasDuplicates(IEnumerable<string> names)
        {
            // Uses the same case-insensitive rule as BuildUniqueNames, so this is true exactly
            // when that method would add a suffix.
            var usedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var item in names)
            {
                var cleanName = this.sanitizer.ToVariableName(item);
                // Stops at the first clash; an empty input returns false.
                if (!usedNames.Add(cleanName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Groups keep names in input order, and the query runs again each time the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<(string CleanName, List<string> OriginalNames)> GroupDuplicates(IEnumerable<string> names)
        {
            // We take a flat list of original, unsanitized names.
            // We group them by their sanitized version.
            // We throw out groups with only 1 member (no collision).
            // We return a structured list of the groups that ACTUALLY collided,
            // preserving the original names.
            return names
                .GroupBy(name => this.sanitizer.ToVariableName(name), StringComparer.OrdinalIgnoreCase)
                .Where(group => group.Count() > 1)
                .Select(group => (CleanName: group.Key, OriginalNames: group.ToList()));
        }
    }
}
