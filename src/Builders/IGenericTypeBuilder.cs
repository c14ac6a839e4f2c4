namespace Builders;

/// <summary>
/// The fluent interface a generic builder returns from its calls.
/// </summary>
internal interface IGenericTypeBuilder<TBuilder, TValue>
{
}
