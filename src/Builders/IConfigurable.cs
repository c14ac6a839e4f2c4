namespace Builders;

/// <summary>
/// A builder that takes configuration.
/// </summary>
internal interface IConfigurable<T>
{
}
