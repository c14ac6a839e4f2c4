namespace CodeGen;

/// <summary>
/// A record being defined in the document.
/// </summary>
internal interface IRecordBuilder
{
}
