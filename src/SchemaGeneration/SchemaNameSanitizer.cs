/*
 * Declares an ISchemaNameSanitizer implementation with no members of its own.
 */
namespace SchemaGeneration
{
    internal class SchemaNameSanitizer : ISchemaNameSanitizer
    {
    }
}
