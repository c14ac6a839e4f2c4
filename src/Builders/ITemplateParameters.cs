using System;

namespace Builders;

/// <summary>
/// Binds the placeholders of a template: each key written into the text is bound to the type,
/// reference or value that replaces it when the file is rendered.
/// </summary>
internal interface ITemplateParameters
{
	ITemplateParameters AddType(string key, Type type);

	ITemplateParameters AddTypeWithCallback(string key, Type type, Action<string> callback);

	ITemplateParameters AddReference(string key, BindingInfo reference);

	ITemplateParameters AddReferenceWithCallback(string key, BindingInfo reference, Action<string> callback);

	ITemplateParameters AddValue(string key, ConvertedValue value);

	ITemplateParameters AddValueWithCallback(string key, ConvertedValue value, Action<string> callback);

	ITemplateParameters AddStringWithFiles(string key, string content, params FileOutput[] customFiles);

	ITemplateParameters AddLazyString(string key, Func<string> factory);
}
