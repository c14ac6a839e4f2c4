/*
 * Declares an IRequestBodySchemaRegistrar implementation with no members of its own.
 */
namespace SchemaGeneration
{
    internal class RequestBodySchemaRegistrar : IRequestBodySchemaRegistrar
    {
    }
}
