using SchemaGeneration;

namespace Converters
{
    /// <summary>
    /// Converts a paged collection response to a return type.
    /// </summary>
    internal interface IResponseConverter
    {
        ConversionResult? Convert(ResponseDescriptor response);
    }
}
