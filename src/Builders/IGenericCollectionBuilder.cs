namespace Builders;

/// <summary>
/// A generic collection type being defined in the document.
/// </summary>
internal interface IGenericCollectionBuilder<T>
{
}
