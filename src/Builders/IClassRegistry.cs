namespace Builders;

/// <summary>
/// Collects classes made from CLR types.
/// </summary>
internal interface IClassRegistry<T>
{
}
