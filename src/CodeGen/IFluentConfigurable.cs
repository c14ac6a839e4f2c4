namespace CodeGen;

/// <summary>
/// A builder that takes fluent configuration.
/// </summary>
internal interface IFluentConfigurable<T>
{
}
