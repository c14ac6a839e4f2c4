using System.Collections.Generic;
using App.Descriptors;
using Facades;

namespace Converters
{
    /// <summary>
    /// Finds the parent models a model class inherits from.
    /// </summary>
    internal interface IItemCollector
    {
        CollectedItems CollectResolvedSchemas(ModelTypeDefinition definition, SchemaNode schema, bool skip, List<string> unresolved);
    }
}
