namespace Builders;

/// <summary>
/// Collects model types by name.
/// </summary>
internal interface ITypeRegistry<T>
{
}
