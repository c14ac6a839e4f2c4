namespace CodeGen;

/// <summary>
/// A method being defined in the document.
/// </summary>
internal interface IMethodBuilder
{
}
