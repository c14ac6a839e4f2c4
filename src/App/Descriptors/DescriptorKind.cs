namespace App.Descriptors
{
    /// <summary>
    /// Which of a type descriptor's fields describes the type.
    /// </summary>
    internal enum DescriptorKind
    {
        /// <summary>The label holds the type's Java text.</summary>
        Named,

        /// <summary>The target type, a CLR type.</summary>
        Type,

        /// <summary>The binding, a type of the document.</summary>
        Bound,

        /// <summary>The scope, a type template.</summary>
        Converted,

        /// <summary>An array; the item descriptor describes its items.</summary>
        Array,

        /// <summary>A map with string keys; the element describes its values.</summary>
        Dictionary
    }
}
