namespace Builders;

/// <summary>
/// A builder that takes fields.
/// </summary>
internal interface IFieldSetter<T>
{
}
