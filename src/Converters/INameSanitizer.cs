namespace Converters
{
    /// <summary>
    /// Names the model type of a schema node.
    /// </summary>
    internal interface INameSanitizer
    {
        string NodeModelName(string typeName);
    }
}
