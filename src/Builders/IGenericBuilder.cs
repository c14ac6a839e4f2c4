namespace Builders;

/// <summary>
/// A generic type being defined in the document.
/// </summary>
internal interface IGenericBuilder<T> : IGenericTypeBuilder<IGenericBuilder<T>, T>
{
}
