using System;

namespace Builders;

/// <summary>
/// Binds the placeholders of a template: each key written into the text is bound to the type,
/// reference or value that replaces it when the file is rendered.
/// </summary>
internal interface IJsonObjectWriter
{
	IJsonObjectWriter AddType(string key, Type type);

	IJsonObjectWriter AddTypeWithCallback(string key, Type type, Action<string> callback);

	IJsonObjectWriter AddReference(string key, BindingInfo reference);

	IJsonObjectWriter AddReferenceWithCallback(string key, BindingInfo reference, Action<string> callback);

	IJsonObjectWriter AddValue(string key, ConvertedValue value);

	IJsonObjectWriter AddValueWithCallback(string key, ConvertedValue value, Action<string> callback);

	IJsonObjectWriter AddStringWithFiles(string key, string content, params FileOutput[] customFiles);

	IJsonObjectWriter AddLazyString(string key, Func<string> factory);
}
