using Converters;

namespace CodeGen;

/// <summary>
/// A builder that takes type parameters.
/// </summary>
internal interface IEnumSetter<T>
{
    T Configure(Action<ITypeNameWriter> configure);
}
