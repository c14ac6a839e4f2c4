/*
 * Registers all primitive types, taking no input from any document.
 */
namespace SchemaGeneration
{
    internal interface IPrimitiveTypeRegistrar
    {
        void RegisterAll();
    }
}
