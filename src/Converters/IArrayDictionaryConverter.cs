using Facades;
using SchemaGeneration;

namespace Converters
{
    /// <summary>
    /// Converts a dictionary response, or an array of dictionaries, to a return type.
    /// </summary>
    internal interface IArrayDictionaryConverter
    {
        ConversionResult? Convert(SchemaNode node, ResponseDescriptor response);
    }
}
