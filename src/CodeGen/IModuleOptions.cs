using Builders;

namespace CodeGen;

/// <summary>
/// The content of a file that holds type templates.
/// </summary>
internal interface IModuleOptions
{
	void AddLine(string line);

	/// <summary>
	/// Adds a line whose placeholders the writer binds.
	/// </summary>
	void AddTemplate(string template, Action<ITemplateParameters> bind);
}
