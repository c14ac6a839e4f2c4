using Converters;
using SchemaGeneration;

namespace Facades;

/// <summary>
/// The members of a union (oneOf/anyOf) or of an allOf composition: their type names as
/// registered and the nodes those names resolve to.
/// </summary>
internal class UnionDetails
{
    public UnionKind Kind { get; set; }

    public List<string> MemberTypes { get; set; } = new();

    public List<SchemaNode> Members { get; set; } = new();

    /// <summary>
    /// One reference per member type, with the node it resolves to, if any.
    /// </summary>
    public List<ReferenceNode> References { get; set; } = new();

    public bool Nullable { get; set; }

    public string? Description { get; set; }

    public string? DefaultValue { get; set; }

    /// <summary>The base an allOf composition extends: its first resolved member.</summary>
    public SchemaNode? Extended => Members.FirstOrDefault();
}
