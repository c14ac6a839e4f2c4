namespace Converters
{
    /// <summary>
    /// How a member's comment is written.
    /// </summary>
    internal class AnnotationOptions
    {
    }
}
