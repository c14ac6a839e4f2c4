/*
 * An IMediaTypeSelector implementation; it declares no members.
 */
namespace SchemaGeneration
{
    internal class MediaTypeSelector : IMediaTypeSelector
    {
    }
}
