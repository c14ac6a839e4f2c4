namespace Converters
{
    /// <summary>
    /// Writes dictionary-valued properties.
    /// </summary>
    internal interface IDictionaryPropertyEmitter
    {
    }
}
