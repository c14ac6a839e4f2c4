/*
 * Declares an ISchemaDependencyRegistrar implementation with no members of its own.
 */
namespace SchemaGeneration
{
    internal class SchemaDependencyRegistrar : ISchemaDependencyRegistrar
    {
    }
}
