namespace Facades;

/// <summary>
/// A model type being defined in the document.
/// </summary>
internal interface ModelTypeDefinition
{
}
