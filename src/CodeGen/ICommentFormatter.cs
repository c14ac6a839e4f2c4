namespace CodeGen;

/// <summary>
/// Renders comment text as Java comments.
/// </summary>
internal interface ICommentFormatter
{
    /// <summary>
    /// A Javadoc comment of the text, ending with a line break; empty for blank text.
    /// </summary>
    string FormatBlockComment(string input, string indentLevel);
}
