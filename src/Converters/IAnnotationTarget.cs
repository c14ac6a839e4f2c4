namespace Converters
{
    /// <summary>
    /// The member being written: it takes the member's annotations.
    /// </summary>
    internal interface IAnnotationTarget
    {
        void AddAnnotation(string annotation);
    }
}
