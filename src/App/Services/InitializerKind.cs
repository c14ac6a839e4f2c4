namespace App.Services;

/// <summary>
/// The initializer a member gets: none, the type's default, an empty list or map, or a literal.
/// </summary>
internal enum InitializerKind
{
    None,
    Default,
    EmptyList,
    EmptyMap,
    Literal
}
