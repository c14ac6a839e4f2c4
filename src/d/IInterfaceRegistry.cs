namespace d;

/// <summary>
/// Collects interfaces.
/// </summary>
internal interface IInterfaceRegistry<T>
{
}
