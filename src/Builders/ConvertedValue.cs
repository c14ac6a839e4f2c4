namespace Builders;

/// <summary>
/// A value a converter produced for a template placeholder.
/// </summary>
internal class ConvertedValue
{
}
