using App.Setup;
using Builders;
using CodeGen;

namespace SchemaGeneration
{
    /// <summary>
    /// Writes the client classes of a set of operations into the document.
    /// </summary>
    internal interface IClientGenerator
    {
        void GenerateClientGroups(ApiDocument document, IEnumerable<ApiOperation> operations, ClientGeneratorOptions options, IGenerationContext context);
    }
}
