using Facades;

namespace Converters
{
    /// <summary>
    /// The Java type name a union schema is grouped and written under.
    /// </summary>
    internal interface INameProvider
    {
        string GetName(SchemaNode schema);
    }
}
