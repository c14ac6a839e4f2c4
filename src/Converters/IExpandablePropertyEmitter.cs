namespace Converters
{
    /// <summary>
    /// Writes expandable properties.
    /// </summary>
    internal interface IExpandablePropertyEmitter
    {
    }
}
