namespace App.Services;

/// <summary>
/// The types a run writes classes for; a generic type is listed by its open definition.
/// </summary>
internal interface IKnownTypeRegistry
{
    IReadOnlyCollection<Type> GetKnownTypes();
}
