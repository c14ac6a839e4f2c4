namespace CodeGen;

/// <summary>
/// What the extends and implements part of a declaration is rendered from.
/// </summary>
internal interface IInterfaceModel
{
    bool IsInterface { get; }

    string? BaseType { get; }

    IEnumerable<string>? InterfaceTypes { get; }
}
