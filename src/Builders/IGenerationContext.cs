namespace Builders;

/// <summary>
/// The document the converters write into during one generation run.
/// </summary>
internal interface IGenerationContext
{
}
