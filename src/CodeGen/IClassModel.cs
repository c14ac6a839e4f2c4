namespace CodeGen;

/// <summary>
/// What a class header is rendered from.
/// </summary>
internal interface IClassModel
{
    bool IsInterface { get; }

    bool IsAbstract { get; }

    bool IsEnum { get; }

    string? BaseType { get; }

    string Name { get; }

    string? GenericTypeDeclarations { get; }
}
