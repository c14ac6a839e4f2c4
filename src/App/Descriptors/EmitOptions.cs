namespace App.Descriptors
{
    /// <summary>
    /// How the target language writes the types the converters emit: the replacement templates of
    /// type placeholders, format mapping, and the shared file of named dictionary types.
    /// </summary>
    internal interface EmitOptions
    {
        /// <summary>
        /// When set, string formats are not mapped to their own types.
        /// </summary>
        bool DisableFormatMapping { get; }

        /// <summary>
        /// The template that replaces a type expression such as "$type", or the value itself when
        /// there is none.
        /// </summary>
        string RenderValue(string value, bool allowReplacement, bool isCompound);

        string RenderAlias(string name, string target);

        string DictionaryTypesName();
    }
}
