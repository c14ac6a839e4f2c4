namespace Builders;

/// <summary>
/// Collects enums.
/// </summary>
internal interface IEnumRegistry<T>
{
}
