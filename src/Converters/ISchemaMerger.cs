using System.Collections.Generic;
using App.Descriptors;
using Facades;

namespace Converters
{
    /// <summary>
    /// Groups the union schemas of a run into the states the schema emitter writes.
    /// </summary>
    internal interface ISchemaMerger
    {
        BuildResult Merge(List<SchemaNode> schemas);
    }
}
