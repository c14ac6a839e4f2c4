namespace Converters
{
    /// <summary>
    /// What is known of one reference from a union to its members.
    /// </summary>
    internal class IReferenceInfo
    {
    }
}
