namespace CodeGen;

/// <summary>
/// An interface being defined in the document.
/// </summary>
internal interface IInterfaceBuilder
{
}
