/*
 * Adapts the Java Spring fluent options interface onto the generator's option objects, and each
 * With method returns this so that calls chain. The Java and Spring callbacks both get builders
 * over the same SpringOptions instance, so their settings land in one object. The OpenAPI callback
 * works on a copy of the OpenApiSettings values, and that copy is written back afterwards. Naming,
 * file-management and diagnostics calls go to the optional IOptions and have no effect when it is
 * null.
 */
using System;
using App.Options;
using App.Setup;
using CodeGen;
using Converters;
using SchemaGeneration;
using EvteNia.Core.Options.Fluent;
using EvteNia.Java.Http.Shared.Options.Fluent;
using EvteNia.Java.OpenApi.Spring.Options.Fluent;
using EvteNia.OpenApi.Options.Fluent;

namespace App.Bindings
{
	internal class SpringFluentOptions : IOpenApiJavaSpringFluentOptions
	{
		/// <summary>
		/// Optional IOptions — may be null when only Java spring options are passed.
		/// </summary>
		private readonly IOptions options;
		private readonly SpringOptions springOptions;
		private readonly OpenApiSettings settings;

		public SpringFluentOptions(SpringOptions javaOptions,
			OpenApiSettings optionSet)
		{
			// This constructor leaves options null, so the naming, file-management and diagnostics
			// methods do nothing on an instance built with it.
			options = null;
			springOptions = javaOptions;
			settings = optionSet;
		}

		public SpringFluentOptions(IOptions options,
			SpringOptions javaOptions,
			OpenApiSettings optionSet)
		{
			this.options = options;
			springOptions = javaOptions;
			settings = optionSet;
		}

		public IOpenApiJavaSpringFluentOptions WithJavaOptions(Action<IJavaOptionsBuilder> configure)
		{
			configure(new JavaOptionsBuilder(springOptions));
			return this;
		}

		public IOpenApiJavaSpringFluentOptions WithSpringOptions(Action<IJavaSpringOptionsBuilder> configure)
		{
			configure(new SpringOptionsBuilder(springOptions));
			return this;
		}

		public IOpenApiJavaSpringFluentOptions WithOpenApiOptions(Action<IOpenApiOptionsBuilder> configure)
		{
			if (configure == null) throw new ArgumentNullException(nameof(configure));
			var openApiOptions = new OperationFilters();
			// The working copy is seeded from settings so the callback starts from the current
			// enabled flag and filters; the lines after the callback copy its results back.
			openApiOptions.SetEnabled(settings.GetEnabled());
			openApiOptions.SetOperationFilter(settings.OperationFilter);
			openApiOptions.SetHeaderFilter(settings.HeaderFilter);
			var optionsBuilder = new OpenApiOptionsBuilder(openApiOptions);
			configure(optionsBuilder);
			settings.SetEnabled(openApiOptions.GetEnabled());
			settings.OperationFilter = openApiOptions.GetOperationFilter();
			settings.HeaderFilter = openApiOptions.GetHeaderFilter();
			return this;
		}

		public IOpenApiJavaSpringFluentOptions WithNaming(Action<INamingBuilder> configure)
		{
			options?.WithNaming(configure);
			return this;
		}

		public IOpenApiJavaSpringFluentOptions WithFileManagement(Action<IFileManagementBuilder> configure)
		{
			options?.WithFileManagement(configure);
			return this;
		}

		public IOpenApiJavaSpringFluentOptions WithDiagnostics(Action<IDiagnosticsBuilder> configure)
		{
			options?.WithDiagnostics(configure);
			return this;
		}
	}
}
