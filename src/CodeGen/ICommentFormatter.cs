namespace CodeGen;

/// <summary>
/// Renders comment text as Java comments.
/// </summary>
internal interface ICommentFormatter
{
}
