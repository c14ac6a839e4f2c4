namespace Converters
{
    /// <summary>
    /// Writes a property with the Java annotations its schema asks for.
    /// </summary>
    internal interface IAnnotationWriter
    {
        void ApplyAnnotations(IPropertyContext context, IAnnotationSink sink);
    }
}
