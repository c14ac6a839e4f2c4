namespace Builders;

/// <summary>
/// Makes dictionary types of registered types.
/// </summary>
internal interface IDictionaryFactory<T>
{
}
