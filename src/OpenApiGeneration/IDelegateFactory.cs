namespace OpenApiGeneration;

/// <summary>
/// Makes delegate types for the document.
/// </summary>
internal interface IDelegateFactory<T>
{
}
