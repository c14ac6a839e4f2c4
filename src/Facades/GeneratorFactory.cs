/*
 * Creates a JavaApiGenerator with empty context and settings lists and no name.
 */
using App.Schemas;
using Builders;
using CodeGen;
using OpenApiGeneration;

namespace Facades;

internal class GeneratorFactory
{
    public static ApiDocument CreateGenerator()
    {
        return new JavaApiGenerator(new List<BuilderContext>(), new List<OutputSettings>(), null!);
    }
}
