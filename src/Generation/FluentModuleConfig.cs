using Builders;
using CodeGen;

namespace Generation;

/// <summary>
/// The type templates of one file. Files of templates are written by the union and named-map
/// path, which the engine does not render yet.
/// </summary>
internal class FluentModuleConfig : IModuleOptions
{
	private readonly OutputSettings _settings;

	public FluentModuleConfig(OutputSettings settings)
	{
		_settings = settings;
	}

	public void AddTemplate(string template, Action<IJsonObjectWriter> bind)
	{
		throw new NotSupportedException($"Type templates for {_settings.Name} are not rendered yet.");
	}
}
