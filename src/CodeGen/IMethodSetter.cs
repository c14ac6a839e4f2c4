namespace CodeGen;

/// <summary>
/// A builder that takes methods.
/// </summary>
internal interface IMethodSetter<T>
{
}
