namespace App.Descriptors
{
    /// <summary>
    /// Which of a type descriptor's fields describes the type.
    /// </summary>
    internal enum DescriptorKind
    {
        /// <summary>The label holds the type's Java text.</summary>
        Named
    }
}
