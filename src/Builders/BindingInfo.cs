namespace Builders;

/// <summary>
/// A handle to a type the document holds. A template binds a placeholder to it, and the engine
/// writes the type's final Java name in the placeholder's place.
/// </summary>
internal class BindingInfo
{
}
