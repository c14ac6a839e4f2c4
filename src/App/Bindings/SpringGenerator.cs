/*
 * Two thin adapters: SpringGenerator exposes a GenerationTask as the public generator and runs it
 * on Execute, and GeneratorWrapper forwards Generate, with its out output, to the wrapped
 * GeneratorBuilder.
 */
using App.Metadata;
using OpenApiGeneration;
using EvteNia.Java.OpenApi.Spring;

namespace App.Bindings
{
	internal class SpringGenerator : IOpenApiJavaSpringGenerator
	{
		private readonly GenerationTask generator;

		public SpringGenerator(GenerationTask task)
		{
			generator = task;
		}

		public void Execute()
		{
			generator.Generate();
		}
	}

	internal class GeneratorWrapper : GeneratorBuilder
	{
		private readonly GeneratorBuilder inner;

		public GeneratorWrapper(GeneratorBuilder builder)
		{
			inner = builder;
		}

		public void Generate(out GenerationOutput output)
		{
			inner.Generate(
				out output
			);
		}
	}
}
