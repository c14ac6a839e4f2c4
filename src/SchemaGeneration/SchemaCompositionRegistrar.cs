/*
 * Declares an ISchemaCompositionRegistrar implementation with no members of its own.
 */
namespace SchemaGeneration
{
    internal class SchemaCompositionRegistrar : ISchemaCompositionRegistrar
    {
    }
}
