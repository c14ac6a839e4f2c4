namespace CodeGen;

/// <summary>
/// A builder that takes required members.
/// </summary>
internal interface IRequireSetter<T>
{
}
