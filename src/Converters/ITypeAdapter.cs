namespace Converters
{
    /// <summary>
    /// Resolves the type template of a schema.
    /// </summary>
    internal interface ITypeAdapter
    {
    }
}
