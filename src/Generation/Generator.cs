using App.Metadata;
using CodeGen;
using EvteNia.Core.Options.Fluent;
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
	/// Rendering classes from CLR types is the model rendering (CodeGeneration), which the engine
	/// does not run yet.
	/// </summary>
	public static GeneratorBuilder Build(IEnumerable<Type> types, Action<IOptions>? optionsAction,
		Action<ServiceProvider> configureServices)
	{
		throw new NotSupportedException("Generating from CLR types needs the model rendering, which is not joined yet.");
	}
}
