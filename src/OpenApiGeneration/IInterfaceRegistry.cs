namespace OpenApiGeneration;

/// <summary>
/// Collects interfaces.
/// </summary>
internal interface IInterfaceRegistry<T>
{
}
