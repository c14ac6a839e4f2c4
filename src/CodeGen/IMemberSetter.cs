using Converters;

namespace CodeGen;

/// <summary>
/// A builder that takes members: the sink it hands out writes the fields of its type.
/// </summary>
internal interface IMemberSetter<T>
{
    T Configure(Action<IAnnotationSink> configure);
}
