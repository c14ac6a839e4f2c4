using SimpleServiceProvider;
using System;
using System.Collections.Generic;
using App.Bindings;
using App.Metadata;
using App.Options;
using Converters;
using OpenApiGeneration;
using Facades;
using EvteNia.Core.Options.Fluent;
using EvteNia.Http.Shared.Options.Fluent;
using EvteNia.Http.Shared.Options.Fluent.Capabilities;
using EvteNia.Java.Http.Shared.Options.Fluent;
using EvteNia.Java.OpenApi.Spring.Options.Fluent;
using EvteNia.OpenApi.Options.Fluent;

namespace EvteNia.Java.OpenApi.Spring
{
	/// <summary>
	/// Fluent entry point for generating Java Spring clients from an OpenAPI specification.
	/// </summary>
	public static class OpenApiJavaSpringGeneration
	{
		/// <summary>
		/// Configures Java Spring code generation from an OpenAPI specification source.
		/// </summary>
		/// <param name="openApiSource">The OpenAPI specification source.</param>
		/// <param name="destinationPath">The destination directory for the generated Java files.</param>
		/// <param name="packageName">The Java package name (e.g. <c>com.example.api</c>).</param>
		/// <param name="optionsAction">An action to configure generation options.</param>
		/// <returns>An <see cref="IOpenApiJavaSpringGenerator"/> for executing the generation.</returns>
		/// <exception cref="ArgumentException">Thrown when packageName is null or whitespace.</exception>
		public static IOpenApiJavaSpringGenerator Setup(string openApiSource, string destinationPath,
			string packageName, Action<IOpenApiJavaSpringFluentOptions> optionsAction = null)
		{
			// A blank or whitespace-only package is rejected before any specification is read or
			// any option callback runs.
			if (string.IsNullOrWhiteSpace(packageName))
				throw new ArgumentException("Java package name is required", nameof(packageName));

			var generationOptions = new SpringOptions();
			var optionSet = new OpenApiSettings();

			// Deferred: the generator invokes this later with its own options builder, so naming
			// defaults and the caller's naming, file and diagnostics settings reach that builder
			// rather than the instance here.
			Action<IOptions> builtOptions = delegate(IOptions builder)
			{
				ApplyDefaults(optionsAction, builder, generationOptions, optionSet);
			};

			if (optionsAction != null)
			{
				// This first pass has no IOptions, so only Java, Spring and OpenAPI settings take
				// effect; they must be applied before the specification is read below.
				var optionsBuilder = new SpringFluentOptions(
					generationOptions, optionSet);
				// The caller's action can run twice, here and again inside ApplyDefaults, so it
				// should tolerate repeated calls.
				optionsAction(optionsBuilder);
			}

			var generationContext = new OpenApiGenerationContext();
			// The options must be populated by now, since the model is built from the
			// specification with these settings.
			generationContext.InitializeFromOpenApi(openApiSource, generationOptions, optionSet);

			var codeGenerator = GeneratorFacade.Create(generationContext.BuildModel(), destinationPath,
				builtOptions, packageName);

			return new SpringGenerator(codeGenerator);
		}

		/// <summary>
		/// Same sequence as Setup, but with no destination path; output comes back through
		/// GeneratorBuilder.Generate instead of being written.
		/// </summary>
		internal static GeneratorBuilder CreateGenerator(string source, string packageName,
			Action<IOpenApiJavaSpringFluentOptions> optionsAction = null)
		{
			if (string.IsNullOrWhiteSpace(packageName))
				throw new ArgumentException("Java package name is required", nameof(packageName));

			var generationOptions = new SpringOptions();
			var optionSet = new OpenApiSettings();

			Action<IOptions> builtOptions = delegate(IOptions builder)
			{
				ApplyDefaults(optionsAction, builder, generationOptions, optionSet);
			};

			if (optionsAction != null)
			{
				var optionsBuilder = new SpringFluentOptions(
					generationOptions, optionSet);
				optionsAction(optionsBuilder);
			}

			var generationContext = new OpenApiGenerationContext();
			generationContext.InitializeFromOpenApi(source, generationOptions, optionSet);

			var codeGenerator = GeneratorFacade.CreateWithOptions(generationContext.BuildModel(), builtOptions, packageName);

			return new GeneratorWrapper(codeGenerator);
		}

		internal static void ApplyDefaults(
			Action<IOpenApiJavaSpringFluentOptions> optionsAction,
			IOptions builder,
			SpringOptions generationOptions,
			OpenApiSettings optionSet)
		{
			// Comparison ignores case, so "Pet" and "pet" count as the same name and the second
			// becomes "pet2".
			var processedTypeNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			builder.WithNaming(namingBuilder =>
			{
				namingBuilder.Types(delegate(INamingContext context)
				{
					var name = context.TypeName;
					var baseName = name;
					var counter = 2;

					// Duplicates get a numeric suffix starting at 2: "Order", "Order", "Order"
					// become "Order", "Order2", "Order3".
					while (!processedTypeNames.Add(name))
						name = $"{baseName}{counter++}";

					return name;
				});
				// File names come from the type name given above, so each deduplicated type has a
				// file of its own name.
				namingBuilder.FileNames(static (INamingContext context) => context.TypeName);
			});

			// Runs after the defaults, so a caller's WithNaming is applied after the built-in
			// naming.
			if (optionsAction != null)
			{
				var optionsBuilder = new SpringFluentOptions(
					builder, generationOptions, optionSet);
				optionsAction(optionsBuilder);
			}
		}
	}
}
