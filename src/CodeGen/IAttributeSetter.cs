using Converters;

namespace CodeGen;

/// <summary>
/// A builder that takes the types its type inherits from.
/// </summary>
internal interface IAttributeSetter<T>
{
    T Configure(Action<ReferenceContext> configure);
}
