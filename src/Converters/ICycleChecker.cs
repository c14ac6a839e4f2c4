using Facades;

namespace Converters
{
    /// <summary>
    /// Tells whether a schema refers back to itself.
    /// </summary>
    internal interface ICycleChecker
    {
        bool IsCyclic(SchemaNode schema);
    }
}
