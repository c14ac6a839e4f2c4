using Facades;

namespace Converters
{
    /// <summary>
    /// Writes one dictionary-valued property.
    /// </summary>
    internal interface IPropertyEmitter
    {
        void EmitProperty(IAnnotationSink sink, string fieldName, string propertyName, PropertyDefinition property, bool isRequired);
    }
}
