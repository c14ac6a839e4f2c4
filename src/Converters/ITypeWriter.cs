using System;
using Builders;

namespace Converters
{
    /// <summary>
    /// Writes fields whose types the document makes, such as dictionaries.
    /// </summary>
    internal interface ITypeWriter
    {
        void WriteDictionary(IAnnotationSink sink, string fieldName, Type keyType, BindingInfo valueType, string? description, bool isRequired, Action<AnnotationOptions>? configureComment);

        void WriteDictionary(IAnnotationSink sink, string fieldName, Type keyType, Type valueType, string? description, bool isRequired, Action<AnnotationOptions>? configureComment);
    }
}
