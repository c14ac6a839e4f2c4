using App.Descriptors;
using Builders;
using CodeGen;

namespace Converters
{
    /// <summary>
    /// Writes the union types of a build result into a file of type templates.
    /// </summary>
    internal interface ISchemaEmitter
    {
        void Initialize(IGenerationContext generationContext);

        bool TryEmit(IModuleOptions module, VisitState state);

        void RegisterHandler(FileDefinition file, BuildResult result);
    }
}
