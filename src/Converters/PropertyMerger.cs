/*
 * Merges inherited properties and required names from selected parent schemas into copies of a
 * schema's own. Parents come from the schema's member types and are looked up in the shared
 * conversion context.
 */
using System.Collections.Generic;
using System.Linq;
using App.Descriptors;
using Facades;

namespace Converters
{
    internal class PropertyMerger : IPropertyMerger
    {
        private readonly ConversionContext _context;

        public PropertyMerger(ConversionContext context)
        {
            _context = context;
        }

        public MergedProperties MergeProperties(
            SchemaNode schema,
            Dictionary<string, PropertyDefinition> properties,
            HashSet<string> requiredNames,
            bool mergeAll,
            List<string> flattenedParents,
            List<string> unresolvedParents)
        {
            // Copies are taken so merging never alters the properties and required set passed in.
            var result = new MergedProperties
            {
                PropertyMap = new Dictionary<string, PropertyDefinition>(properties),
                RequiredNames = new HashSet<string>(requiredNames)
            };

            // With mergeAll false and both parent lists empty, no parent qualifies, so the copies
            // are returned unchanged.
            if ((mergeAll || flattenedParents.Any() || unresolvedParents.Any()) && schema.Composition?.MemberTypes != null)
            {
                foreach (string parentName in schema.Composition.MemberTypes)
                {
                    // Without mergeAll, only parents named in the flattened or unresolved lists
                    // are merged; names missing from SchemaDefinitions are skipped.
                    if (!mergeAll && !flattenedParents.Contains(parentName) && !unresolvedParents.Contains(parentName))
                    {
                        continue;
                    }

                    if (!_context.SchemaDefinitions.TryGetValue(parentName, out SchemaNode parent))
                    {
                        continue;
                    }

                    if (parent.Object?.Properties != null)
                    {
                        foreach (KeyValuePair<string, PropertyDefinition> property in parent.Object.Properties)
                        {
                            // Existing keys win: with its own id plus A.id and B.id, the schema
                            // keeps its own id, and otherwise an earlier parent beats a later one.
                            if (!result.PropertyMap.ContainsKey(property.Key))
                            {
                                result.PropertyMap[property.Key] = property.Value;
                            }
                        }
                    }

                    if (parent.Object?.Required != null)
                    {
                        foreach (string required in parent.Object.Required)
                        {
                            result.RequiredNames.Add(required);
                        }
                    }
                }
            }

            return result;
        }
    }
}
