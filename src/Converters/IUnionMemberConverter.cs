using Builders;
using Facades;

namespace Converters
{
    /// <summary>
    /// Converts a schema node to a Java type template.
    /// </summary>
    internal interface IUnionMemberConverter
    {
        ConvertedValue ConvertToStringHierarchy(IGenerationContext context, SchemaNode schema);
    }
}
