namespace CodeGen;

/// <summary>
/// A builder that takes a method body.
/// </summary>
internal interface IBodySetter<T>
{
}
