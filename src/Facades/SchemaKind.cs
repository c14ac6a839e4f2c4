namespace Facades;

/// <summary>
/// The shape of a registered schema node.
/// </summary>
internal enum SchemaKind
{
    Object,
    Array,
    Primitive,
    Complex,
    Enum,
    Union,
    Dictionary,
    Named,
    Alias,
    Extended
}
