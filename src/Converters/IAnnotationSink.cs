using System;
using Builders;

namespace Converters
{
    /// <summary>
    /// Takes the fields of the type being built. A field's type is a binding of the document, a
    /// CLR type, Java text, a template whose placeholders a writer binds, or a dictionary of a key
    /// and a value type; a field may have a description and annotations. The nullable and
    /// required flags are what the caller knows of the field; its annotations say how it is
    /// checked.
    /// </summary>
    internal interface IAnnotationSink
    {
        void AddProperty(BindingInfo type, string name, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure = null);

        void AddProperty(Type type, string name, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure = null);

        void AddProperty(string type, string name, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure = null);

        void AddProperty(string name, string template, Action<ITemplateParameters> bind, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure = null);

        void AddProperty(Type keyType, BindingInfo valueType, string name, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure);

        void AddProperty(Type keyType, Type valueType, string name, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure);

        void AddProperty(BindingInfo type, string name, bool? isNullable, string? description, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure);

        void AddProperty(Type type, string name, bool? isNullable, string? description, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure);
    }
}
