using Builders;
using CodeGen;

namespace Generation;

/// <summary>
/// The type templates of one file, written into its output settings in call order.
/// </summary>
internal class FluentModuleConfig : IModuleOptions
{
	private readonly OutputSettings _settings;

	public FluentModuleConfig(OutputSettings settings)
	{
		_settings = settings;
	}

	public void AddLine(string line)
	{
		_settings.Content.AddLine(line);
	}

	public void AddTemplate(string template, Action<ITemplateParameters> bind)
	{
		_settings.Content.AddLine(template, bind);
	}
}
