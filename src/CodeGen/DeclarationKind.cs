namespace CodeGen;

/// <summary>
/// The kind of a type declaration found in Java source.
/// </summary>
internal enum DeclarationKind
{
    Interface,
    Enum,
    Class,
}
