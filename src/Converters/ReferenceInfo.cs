namespace Converters
{
    /// <summary>
    /// What is known of one reference from a union to its members.
    /// </summary>
    internal class ReferenceInfo
    {
        public string? Name { get; set; }

        public bool IsOptional { get; set; }

        public bool IsCollection { get; set; }

        public bool IsBuiltIn { get; set; }

        public bool IsCustom { get; set; }

        public bool IsWritable { get; set; }
    }
}
