using App.Metadata;
using App.Services;
using Builders;
using CodeGen;
using CodeGeneration;
using EvteNia.Core.Options.Fluent;
using Facades;
using SimpleServiceProvider;

namespace Generation;

/// <summary>
/// Makes the generation runs of a document. The services are registered when a run starts, so
/// every run renders with its own instances.
/// </summary>
internal static class Generator
{
	/// <summary>
	/// A run that writes the document's files under destinationPath.
	/// </summary>
	public static GenerationTask Build(ApiDocument document, string destinationPath, Action<IOptions>? optionsAction,
		Action<ServiceProvider> configureServices)
	{
		return new GenerationTask(document, destinationPath, optionsAction, configureServices);
	}

	/// <summary>
	/// A run that returns the document's files instead of writing them.
	/// </summary>
	public static GeneratorBuilder Build(ApiDocument document, Action<IOptions>? optionsAction,
		Action<ServiceProvider> configureServices)
	{
		return new GenerationTask(document, null, optionsAction, configureServices);
	}

	/// <summary>
	/// A run that returns a class per CLR type, with a field per public property, instead of
	/// writing them. The services that declare the fields are registered before configureServices,
	/// which adds the language's services (and may replace these).
	/// </summary>
	public static GeneratorBuilder Build(IEnumerable<Type> types, Action<IOptions>? optionsAction,
		Action<ServiceProvider> configureServices)
	{
		var classTypes = types.ToList();
		var document = GeneratorFactory.CreateGenerator();
		foreach (var classType in classTypes)
			((IClassRegistry<ApiDocument>)document).AddClass(classType, _ => { }, out _);

		return new GenerationTask(document, null, optionsAction, services =>
		{
			RegisterClassRendering(services, classTypes);
			configureServices(services);
		});
	}

	/// <summary>
	/// The CodeGeneration services that write a property of a CLR type as a field declaration.
	/// </summary>
	private static void RegisterClassRendering(ServiceProvider services, IEnumerable<Type> classTypes)
	{
		var reflectedTypes = new ReflectedTypes(classTypes);
		services.Add<ITypeNameProvider>(reflectedTypes);
		services.Add<IKnownTypeRegistry>(reflectedTypes);
		services.Add<IRequirementChecker>(reflectedTypes);
		services.Add<IPropertyNameResolver, PropertyNameResolver>();
		services.Add<ITypeNameBuilder, TypeNameBuilder>();
		services.Add<IPropertyDeclarationBuilder, PropertyMetadataBuilder>();
	}
}
