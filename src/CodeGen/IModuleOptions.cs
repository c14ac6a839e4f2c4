using Builders;

namespace CodeGen;

/// <summary>
/// The content of a file that holds type templates.
/// </summary>
internal interface IModuleOptions
{
	void AddTemplate(string template, Action<IJsonObjectWriter> bind);
}
