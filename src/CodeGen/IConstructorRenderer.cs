namespace CodeGen;

/// <summary>
/// Renders Java constructors.
/// </summary>
internal interface IConstructorRenderer
{
}
