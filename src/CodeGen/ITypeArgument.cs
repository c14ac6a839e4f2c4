namespace CodeGen;

/// <summary>
/// A generic argument and its bounds.
/// </summary>
internal interface ITypeArgument
{
    string Name { get; }

    bool HasConstraints { get; }

    IEnumerable<ITypeReference> Constraints { get; }
}
