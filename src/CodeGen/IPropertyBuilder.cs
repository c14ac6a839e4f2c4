namespace CodeGen;

/// <summary>
/// A property being defined in the document.
/// </summary>
internal interface IPropertyBuilder
{
}
