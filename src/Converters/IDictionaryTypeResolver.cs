namespace Converters
{
    /// <summary>
    /// Looks up the dictionary types a run extracted.
    /// </summary>
    internal interface IDictionaryTypeResolver
    {
    }
}
