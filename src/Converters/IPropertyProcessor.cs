using App.Descriptors;
using Builders;
using Facades;
using SchemaGeneration;

namespace Converters
{
    /// <summary>
    /// Defines the generic class of a component family.
    /// </summary>
    internal interface IPropertyProcessor
    {
        void ResolveProperty(IGenerationContext definition, SchemaNode property, GenericComponentFinder.ComponentDefinition refInfo, ClientOptionsBase options);
    }
}
