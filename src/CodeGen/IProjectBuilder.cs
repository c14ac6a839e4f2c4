namespace CodeGen;

/// <summary>
/// A project being defined in the document.
/// </summary>
internal interface IProjectBuilder
{
}
