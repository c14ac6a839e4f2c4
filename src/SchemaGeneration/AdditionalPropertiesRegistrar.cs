/*
 * An empty class that satisfies IAdditionalPropertiesRegistrar with no members.
 */
namespace SchemaGeneration
{
    internal class AdditionalPropertiesRegistrar : IAdditionalPropertiesRegistrar
    {
    }
}
