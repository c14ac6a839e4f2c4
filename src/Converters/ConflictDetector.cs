/*
 * Checks whether composed schemas, looked up by name in the shared conversion context, clash on
 * property names. HasDuplicateKeys reports any property name shared at all.
 * HasConflictingProperties reports only shared names whose type shapes differ and that no default
 * value or property-guard expansion excuses. Both only read the context.
 */
using System.Collections.Generic;
using App.Descriptors;
using Facades;

namespace Converters
{
    internal class ConflictDetector : IConflictChecker
    {
        private readonly ConversionContext _context;
        private readonly IPropertyGuard _propertyGuard;

        public ConflictDetector(ConversionContext context, IPropertyGuard propertyGuard)
        {
            _context = context;
            _propertyGuard = propertyGuard;
        }

        /// <summary>
        /// Returns true on the first property name seen a second time, whether it comes from two
        /// schemas or from one name listed twice; names absent from SchemaDefinitions or lacking
        /// object properties add nothing. Fewer than two names cannot clash, so null, empty and
        /// single-item lists give false.
        /// </summary>
        public bool HasDuplicateKeys(List<string> schemaNames)
        {
            if (schemaNames == null || schemaNames.Count <= 1)
            {
                return false;
            }

            var seen = new HashSet<string>();
            foreach (string schemaName in schemaNames)
            {
                if (_context.SchemaDefinitions.TryGetValue(schemaName, out SchemaNode schema) && schema.Object?.Properties != null)
                {
                    foreach (KeyValuePair<string, PropertyDefinition> property in schema.Object.Properties)
                    {
                        if (!seen.Add(property.Key))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool HasConflictingProperties(List<string> schemaNames)
        {
            if (schemaNames == null || schemaNames.Count <= 1)
            {
                return false;
            }

            // Groups every occurrence of each property name with the schema it came from, in list
            // order.
            var byName = new Dictionary<string, List<(string, PropertyDefinition)>>();
            foreach (string schemaName in schemaNames)
            {
                if (_context.SchemaDefinitions.TryGetValue(schemaName, out SchemaNode schema) && schema.Object?.Properties != null)
                {
                    foreach (KeyValuePair<string, PropertyDefinition> property in schema.Object.Properties)
                    {
                        if (!byName.ContainsKey(property.Key))
                        {
                            byName[property.Key] = new List<(string, PropertyDefinition)>();
                        }
                        byName[property.Key].Add((schemaName, property.Value));
                    }
                }
            }

            foreach (KeyValuePair<string, List<(string, PropertyDefinition)>> entry in byName)
            {
                if (entry.Value.Count <= 1)
                {
                    continue;
                }

                // Each occurrence is compared with every later one, so a default or guard skip
                // exempts only the pairs it is part of.
                for (int j = 0; j < entry.Value.Count - 1; j++)
                {
                    PropertyDefinition first = entry.Value[j].Item2;
                    for (int i = j + 1; i < entry.Value.Count; i++)
                    {
                        PropertyDefinition other = entry.Value[i].Item2;
                        // Two occurrences differ on a type-name mismatch, on one being an array
                        // and the other not, or on both being arrays with different item types;
                        // for example, A.id as string and B.id as integer differ.
                        bool differs = first.TypeName() != other.TypeName()
                            || first.IsArray() != other.IsArray()
                            || (first.IsArray() && first.ArrayItemType() != other.ArrayItemType());
                        if (differs)
                        {
                            bool firstHasDefault = first.HasDefault && first.DefaultValue() != null;
                            bool otherHasDefault = other.HasDefault && other.DefaultValue() != null;
                            // A differing pair counts as a conflict only if neither side has a
                            // non-null default and the guard marks neither as expandable; the
                            // first such pair ends the search with true.
                            if (!(firstHasDefault || otherHasDefault) && !_propertyGuard.IsExpandable(first) && !_propertyGuard.IsExpandable(other))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
