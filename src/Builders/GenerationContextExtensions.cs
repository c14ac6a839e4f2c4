using App.Descriptors;
using Converters;

namespace Builders;

/// <summary>
/// The composite types the converters make while they write into the document: arrays,
/// dictionaries, generic closings and type templates. Each call makes a new type value; the
/// engine writes it as Java when a placeholder bound to it is rendered.
/// </summary>
internal static class GenerationContextExtensions
{
	public static void GetArrayType(this IGenerationContext context, BindingInfo item, out ArrayItemReference array)
		=> array = new ArrayItemReference(item);

	public static void GetArrayType(this IGenerationContext context, Type item, out ArrayItemReference array)
		=> array = new ArrayItemReference(item);

	/// <summary>
	/// An array of a type known only by its Java name.
	/// </summary>
	public static void GetArrayType(this IGenerationContext context, string item, out ArrayItemReference array)
		=> array = new ArrayItemReference(item);

	public static void GetDictType(this IGenerationContext context, Type key, BindingInfo value, out DictionaryItemReference dictionary)
		=> dictionary = new DictionaryItemReference(key, value);

	public static void GetDictType(this IGenerationContext context, Type key, Type value, out DictionaryItemReference dictionary)
		=> dictionary = new DictionaryItemReference(key, value);

	public static void GetDictType(this IGenerationContext context, Type key, string value, out DictionaryItemReference dictionary)
		=> dictionary = new DictionaryItemReference(key, value);

	public static void GetDictType(this IGenerationContext context, BindingInfo key, BindingInfo value, out DictionaryItemReference dictionary)
		=> dictionary = new DictionaryItemReference(key, value);

	/// <summary>
	/// Makes a type template, such as "$dict" bound to a dictionary type.
	/// </summary>
	public static void CreateTemplate(this IGenerationContext context, Action<ConvertedValue> build, out ConvertedValue value)
	{
		value = new ConvertedValue();
		build(value);
	}

	/// <summary>
	/// Closes a generic component over its type arguments.
	/// </summary>
	public static void Write(this IGenerationContext context, ComponentReference generic, BindingInfo[] arguments, out ResolvedReference closed)
		=> closed = new ResolvedReference(generic, arguments);
}
