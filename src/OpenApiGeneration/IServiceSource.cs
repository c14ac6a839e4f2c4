namespace OpenApiGeneration;

/// <summary>
/// A document that supplies services to the converters that fill it.
/// </summary>
internal interface IServiceSource
{
}
