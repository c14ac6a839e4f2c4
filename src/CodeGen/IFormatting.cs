namespace CodeGen;

/// <summary>
/// Lays out generated Java text.
/// </summary>
internal interface IFormatting
{
    /// <summary>
    /// Indents text that sits inside a class body by its block nesting.
    /// </summary>
    string Reindent(string input, bool isEnd);
}
