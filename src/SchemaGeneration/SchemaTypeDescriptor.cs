namespace SchemaGeneration
{
    /// <summary>
    /// The default format and nullability of a primitive node.
    /// </summary>
    internal class SchemaTypeDescriptor
    {
        public string? Default { get; set; }

        public bool Nullable { get; set; }
    }
}
