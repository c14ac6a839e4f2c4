using SchemaGeneration;

namespace Facades;

/// <summary>
/// The values of an enum node and the primitive node its values are written in.
/// </summary>
internal class EnumDetails
{
    public EnumKind Kind { get; set; }

    public List<string> Values { get; set; } = new();

    public bool Nullable { get; set; }

    /// <summary>The primitive node of the values ("string", "number", "boolean" or "object").</summary>
    public SchemaNode? BaseClass { get; set; }
}
