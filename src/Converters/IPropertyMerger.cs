using System.Collections.Generic;
using App.Descriptors;
using Facades;

namespace Converters
{
    /// <summary>
    /// Adds the properties of the parents a model class does not inherit from to its own.
    /// </summary>
    internal interface IPropertyMerger
    {
        MergedProperties MergeProperties(
            SchemaNode schema,
            Dictionary<string, PropertyDefinition> properties,
            HashSet<string> requiredNames,
            bool mergeAll,
            List<string> flattenedParents,
            List<string> unresolvedParents);
    }
}
