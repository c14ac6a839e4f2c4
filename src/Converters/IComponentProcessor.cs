using Builders;

namespace Converters
{
    /// <summary>
    /// Binds the concrete members of generic component families once every model exists.
    /// </summary>
    internal interface IComponentProcessor
    {
        void ResolveComponents(IGenerationContext definition);
    }
}
