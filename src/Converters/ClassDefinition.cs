namespace Converters
{
    /// <summary>
    /// A class being defined in the document from a CLR type.
    /// </summary>
    internal class ClassDefinition
    {
    }
}
