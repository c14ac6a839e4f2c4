using App.Descriptors;
using CodeGen;

namespace Builders;

/// <summary>
/// A value a converter produced for a template placeholder: a type template whose own
/// placeholders are bound like a line's. Its descriptor's type name is the template text, so a
/// reader can tell a concrete type from one that still holds placeholders.
/// </summary>
internal class ConvertedValue
{
	private readonly TypeDescriptor _descriptor = new();
	private readonly FluentTypeOptions _bindings = new();

	public TypeDescriptor GetDescriptor() => _descriptor;

	/// <summary>
	/// The bindings of the placeholders in the template.
	/// </summary>
	public FluentTypeOptions Bindings => _bindings;

	/// <summary>
	/// Sets the template text, e.g. "$type", and binds its placeholders.
	/// </summary>
	public void AddTemplate(string template, Action<ITemplateParameters> bind)
	{
		_descriptor.SetKind(DescriptorKind.Named);
		_descriptor.SetLabel(template);
		bind(_bindings);
	}
}
