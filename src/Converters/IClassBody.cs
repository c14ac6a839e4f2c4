namespace Converters
{
    /// <summary>
    /// The body of a model class besides its fields: how it is declared and its class
    /// annotations.
    /// </summary>
    internal interface IClassBody
    {
        /// <summary>
        /// Declares the type as a Java record, whose fields are its components.
        /// </summary>
        void UseRecord();

        void Annotation(string annotation);
    }
}
