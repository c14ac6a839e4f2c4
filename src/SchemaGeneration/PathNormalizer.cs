/*
 * Declares an IPathNormalizer implementation with no members of its own.
 */
namespace SchemaGeneration
{
    internal class PathNormalizer : IPathNormalizer
    {
    }
}
