namespace CodeGen;

/// <summary>
/// A builder that takes static members.
/// </summary>
internal interface IStaticSetter<T>
{
}
