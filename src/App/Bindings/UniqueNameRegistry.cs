/*
 * Hands out type names that are unique within one instance, ignoring case, by appending an
 * increasing number to a name already taken; Clear starts over.
 */
using System.Collections.Generic;

namespace App.Bindings
{
    internal class UniqueNameRegistry
    {
        private readonly HashSet<string> _typeNames;

        public UniqueNameRegistry()
        {
            _typeNames = new(System.StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "Pet" and then "Pet" again yields "Pet2", and a later "pet" yields "pet2". Empty names
        /// get "UnnamedType" without being recorded.
        /// </summary>
        public string Reserve(string baseName)
        {
            if (string.IsNullOrEmpty(baseName)) return "UnnamedType";

            string candidate = baseName;
            int suffix = 2;
            while (_typeNames.Contains(candidate))
            {
                candidate = $"{baseName}{suffix}";
                suffix++;
            }

            _typeNames.Add(candidate);
            return candidate;
        }

        public bool Contains(string name)
        {
            return _typeNames.Contains(name);
        }

        public void Clear()
        {
            _typeNames.Clear();
        }

        public IEnumerable<string> GetAll()
        {
            return _typeNames;
        }
    }
}
