using Builders;
using CodeGeneration;

namespace CodeGen;

/// <summary>
/// A type template built with its imports: each import binds its placeholder to its type.
/// </summary>
internal class TypeTemplateResult : ConvertedValue
{
	public TypeTemplateResult(string template, List<ImportEntry> imports)
	{
		AddTemplate(template, writer =>
		{
			foreach (var import in imports.Where(import => import.Type != null))
			{
				writer.AddType(import.Placeholder, import.Type!);
			}
		});
	}
}
