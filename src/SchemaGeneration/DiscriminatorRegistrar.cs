/*
 * An IDiscriminatorRegistrar implementation with no members of its own.
 */
namespace SchemaGeneration
{
    internal class DiscriminatorRegistrar : IDiscriminatorRegistrar
    {
    }
}
