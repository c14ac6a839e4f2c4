namespace CodeGen;

/// <summary>
/// A class being defined in the document.
/// </summary>
internal interface IClassBuilder
{
}
