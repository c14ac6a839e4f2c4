namespace Converters
{
    /// <summary>
    /// The handle to a class the document made from a CLR type.
    /// </summary>
    internal class ClassOutput
    {
    }
}
