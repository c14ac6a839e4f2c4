/*
 * Declares an IParameterNameResolver implementation that has no members of its own.
 */
namespace SchemaGeneration
{
    internal class ParameterNameResolver : IParameterNameResolver
    {
    }
}
