namespace Converters
{
    /// <summary>
    /// Sets the default of a type parameter.
    /// </summary>
    internal interface IRequiredWriter
    {
        void AddDefault(string typeName, bool? isRequired);
    }
}
