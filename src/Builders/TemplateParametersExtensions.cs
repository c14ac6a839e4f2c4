using System;

namespace Builders;

/// <summary>
/// Template bindings that every writer supports through its own members. The generators call
/// these for the same key more than once with the same value, so a repeat binding changes
/// nothing.
/// </summary>
internal static class TemplateParametersExtensions
{
	public static ITemplateParameters AddMissingTemplateType(this ITemplateParameters writer, string key, Type type)
		=> writer.AddType(key, type);

	public static ITemplateParameters AddMissingTemplateType(this ITemplateParameters writer, string key, BindingInfo reference)
		=> writer.AddReference(key, reference);

	public static ITemplateParameters AddMissingTemplateType(this ITemplateParameters writer, string key, ConvertedValue value)
		=> writer.AddValue(key, value);
}
