using SchemaGeneration;

namespace Facades;

/// <summary>
/// One registered type: its registry key, class name, kind and the details of that kind. Nodes
/// are compared by reference.
/// </summary>
internal class SchemaNode
{
    private string? _parentTypeName;

    /// <summary>The registry key, e.g. "#/components/schemas/Pet" or "string".</summary>
    public string Key { get; set; } = "";

    public string Name { get; set; } = "";

    public SchemaKind Kind { get; set; }

    public ObjectDefinition? Object { get; set; }

    public ArrayDetails? Array { get; set; }

    /// <summary>The value type of a dictionary node; its Object holds the value type's name.</summary>
    public DictionaryDetails? Map { get; set; }

    /// <summary>The oneOf/anyOf members of a union node.</summary>
    public UnionDetails? Union { get; set; }

    /// <summary>The allOf bases of an object node.</summary>
    public UnionDetails? Composition { get; set; }

    public EnumDetails? EnumDetails { get; set; }

    public SchemaMetadata? Metadata { get; set; }

    public SchemaTypeDescriptor? Descriptor { get; set; }

    /// <summary>
    /// An object node with no properties and no allOf bases stands for any JSON object, so it gets
    /// no model class of its own.
    /// </summary>
    public bool IsFreeForm()
    {
        return Kind == SchemaKind.Object && (Object == null || Object.Properties.Count == 0) && Composition == null;
    }

    /// <summary>
    /// A node that is not a component schema: a built-in primitive or a type the loader named
    /// after the place it was declared.
    /// </summary>
    public bool IsInline()
    {
        return !Key.StartsWith("#/components/", StringComparison.Ordinal);
    }

    public void ParentTypeName(string? value)
    {
        _parentTypeName = value;
    }

    public string? ParentTypeName()
    {
        return _parentTypeName;
    }
}
