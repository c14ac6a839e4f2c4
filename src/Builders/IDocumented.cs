namespace Builders;

/// <summary>
/// A builder that takes documentation.
/// </summary>
internal interface IDocumented<T>
{
}
