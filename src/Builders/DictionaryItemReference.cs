namespace Builders;

/// <summary>
/// A dictionary type of the document: string-keyed maps are written as
/// <c>Map&lt;Key, Value&gt;</c>. Key and value are each a CLR type, a binding or a converted
/// value.
/// </summary>
internal class DictionaryItemReference : BindingInfo
{
	public DictionaryItemReference(object key, object value)
	{
		Key = key;
		Value = value;
	}

	public object Key { get; }

	public object Value { get; }
}
