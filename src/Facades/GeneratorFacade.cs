/*
 * Creates generators from an ApiDocument or a set of types and registers the Java services each
 * one needs. All three factory methods give Generator.Build a callback that calls
 * RegisterServices, so the same services are added however the generator is made. Build also runs
 * the caller's configureServices after that registration. RegisterServices turns the root package
 * into a Java package name and binds renderer, mapper, naming, formatting, comment, parser and
 * import interfaces to their Java implementations.
 */
using App.Metadata;
using App.Schemas;
using App.Services;
using CodeGen;
using Generation;
using EvteNia.Core.Options.Fluent;
using SimpleServiceProvider;
using System;
using System.Collections.Generic;

namespace Facades;

/// <summary>
/// Provides static methods for creating Java generators and registering their services.
/// </summary>
internal class GeneratorFacade
{
	public static GenerationTask Create(
		ApiDocument document,
		string destinationPath,
		Action<IOptions>? optionsAction = null,
		string? rootPackage = null)
	{
		return Generator.Build(document, destinationPath, optionsAction, services =>
		{
			RegisterServices(services, rootPackage);
		});
	}

	public static GeneratorBuilder CreateWithOptions(
		ApiDocument document,
		Action<IOptions>? optionsAction = null,
		string? rootPackage = null)
	{
		return Generator.Build(document, optionsAction, services =>
		{
			RegisterServices(services, rootPackage);
		});
	}

	public static GeneratorBuilder Build(
		IEnumerable<Type> types,
		Action<IOptions>? optionsAction = null,
		Action<ServiceProvider>? configureServices = null,
		string? rootPackage = null)
	{
		return Generator.Build(types, optionsAction, services =>
		{
			RegisterServices(services, rootPackage);
			configureServices?.Invoke(services);
		});
	}

	/// <summary>
	/// Splits on dots, passes each segment through ToSnakeCase with an underscore separator and
	/// joins them with dots again, so the number of segments is kept.
	/// </summary>
	internal static string ToJavaPackage(string package)
	{
		var parts = package.Split('.');
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i] = parts[i].ToSnakeCase("_");
		}

		return string.Join(".", parts);
	}

	public static void RegisterServices(
		ServiceProvider services,
		string? rootPackage = null)
	{
		var packageConfig = new PackageConfig();
		// Without a root package, the default name goes through the same conversion.
		packageConfig.SetPackageName(ToJavaPackage(rootPackage ?? "com.evtenia.generated"));
		services.Add<IPackageConfig>(packageConfig);
		services.Add<FeatureOptions, FeatureFlags>();
		// JavaTypeMapper serves both mapper interfaces, just as JavaSourceRenderer and Indenter
		// below each serve two.
		services.Add<IClassMapper, JavaTypeMapper>();
		services.Add<ITypeMapper, JavaTypeMapper>();
		services.Add<ICodeRenderer, JavaSourceRenderer>();
		services.Add<IAnnotationRenderer, JavaSourceRenderer>();
		services.Add<IConstructorRenderer, ConstructorRenderer>();
		services.Add<IPackageWriter, PackageWriter>();
		services.Add<INameConverter, NameConverter>();
		services.Add<IFormatting, Indenter>();
		services.Add<IIndentationProvider, Indenter>();
		services.Add<ICommentFormatter, JavaDocFormatter>();
		services.Add<IAnnotationParser, AnnotationParser>();
		services.Add<ITypeImportResolver, CodeGen.ImportResolver>();
	}
}
