namespace Converters
{
    /// <summary>
    /// Classifies names against the Java, Jackson and Spring names a model type must not take.
    /// </summary>
    internal interface ITypeMapper
    {
    }
}
