namespace Builders;

/// <summary>
/// The state one type's builders share while the document collects it.
/// </summary>
internal class BuilderContext
{
}
