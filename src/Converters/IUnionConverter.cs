using System.Collections.Generic;
using Builders;
using SchemaGeneration;

namespace Converters
{
    /// <summary>
    /// Converts a union response to a return type.
    /// </summary>
    internal interface IUnionConverter
    {
        ConversionResult? Convert(ResponseDescriptor node, HashSet<FileOutput> typeFiles, HashSet<string> typeNames, HashSet<string> extensionTypeNames);
    }
}
