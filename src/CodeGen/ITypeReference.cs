namespace CodeGen;

/// <summary>
/// A type name with its generic arguments.
/// </summary>
internal interface ITypeReference
{
    string TypeName { get; }

    IList<ITypeArgument>? GenericArguments { get; }
}
