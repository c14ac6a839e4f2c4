namespace CodeGen;

/// <summary>
/// An attribute being defined in the document.
/// </summary>
internal interface IAttributeBuilder
{
}
