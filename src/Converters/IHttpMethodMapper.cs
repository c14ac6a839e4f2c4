namespace Converters
{
    /// <summary>
    /// Quotes names that are not plain identifiers.
    /// </summary>
    internal interface IHttpMethodMapper
    {
    }
}
