/*
 * An enum with a single member, Default.
 */
namespace SchemaGeneration
{
    internal enum MetadataKind
    {
        Default
    }
}
