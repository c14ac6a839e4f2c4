using CodeGen;

namespace Generation;

/// <summary>
/// The project settings of one file, written into its output settings.
/// </summary>
internal class FluentProjectConfig : IProjectOptions
{
	private readonly OutputSettings _settings;

	public FluentProjectConfig(OutputSettings settings)
	{
		_settings = settings;
	}
}
