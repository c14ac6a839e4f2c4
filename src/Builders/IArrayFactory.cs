namespace Builders;

/// <summary>
/// Makes array types of registered types.
/// </summary>
internal interface IArrayFactory<T>
{
}
