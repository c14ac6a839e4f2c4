/*
 * Connects Java output to the generic generator base. The constructor hands its contexts, settings
 * and name straight to the base, and the CreateInstance override builds another JavaApiGenerator
 * from whatever arguments the base passes it.
 */
using Builders;
using CodeGen;
using OpenApiGeneration;

namespace App.Schemas;

internal class JavaApiGenerator : GeneratorBase<ApiDocument>, ApiDocument, IServiceSource, ITypeRegistry<ApiDocument>,
    IClassRegistry<ApiDocument>, IEnumRegistry<ApiDocument>, IGenericTypeWriter<ApiDocument>, IFileRegistry<ApiDocument>,
    IDelegateFactory<ApiDocument>, IInterfaceRegistry<ApiDocument>, IArrayFactory<ApiDocument>, IDictionaryFactory<ApiDocument>
{
    public JavaApiGenerator(List<BuilderContext> contexts, List<OutputSettings> settings, string name)
        : base(contexts, settings, name)
    {
    }

    protected override ApiDocument CreateInstance(List<BuilderContext> contexts, List<OutputSettings> settings, string name)
    {
        return new JavaApiGenerator(contexts, settings, name);
    }
}
