namespace SchemaGeneration
{
    /// <summary>
    /// Descriptive data of a helper or built-in node.
    /// </summary>
    internal class SchemaMetadata
    {
        public MetadataKind Kind { get; set; }

        public bool IsHelperAttribute { get; set; }

        public string? Description { get; set; }

        public bool Required { get; set; }
    }
}
