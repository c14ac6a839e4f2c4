namespace CodeGen;

/// <summary>
/// A generic component type being defined in the document.
/// </summary>
internal interface IEnumBuilder
{
}
