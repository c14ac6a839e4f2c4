namespace Converters
{
    /// <summary>
    /// Fills the model classes the document holds.
    /// </summary>
    internal interface IEntryProcessor
    {
        void ProcessEntries();
    }
}
