namespace Converters
{
    /// <summary>
    /// A property of a schema as the dictionary value resolver sees it.
    /// </summary>
    internal class SchemaProperty
    {
    }
}
