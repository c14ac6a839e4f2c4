using App.Metadata;
using Builders;
using CodeGeneration;
using Facades;
using System;
using System.Collections.Generic;

namespace CodeGen;

/// <summary>
/// Holds one type template and its imports until Build is called.
/// </summary>
internal class TypeTemplateBuilder : ITypeTemplateBuilder
{
	private string? typeTemplate;

	private List<ImportEntry> imports = new List<ImportEntry>();

	/// <summary>
	/// Sets the type template and, when given, the imports it needs.
	/// </summary>
	public void SetTypeTemplate(string typeTemplate, Action<ITemplateParameters>? configure)
	{
		// Whitespace-only templates are rejected too, even though the exception type names null.
		if (string.IsNullOrWhiteSpace(typeTemplate))
			throw new ArgumentNullException(nameof(typeTemplate));

		this.typeTemplate = typeTemplate;

		if (configure != null)
		{
			var options = new FluentTypeOptions();
			configure(options);
			// A new configure call replaces earlier imports. Without configure, the previous
			// imports are kept.
			imports = new List<ImportEntry>(options.GetImports());
		}
	}

	/// <summary>
	/// Builds the result from the type template and its imports.
	/// </summary>
	public ConvertedValue Build()
	{
		// Build is only valid after SetTypeTemplate has been called.
		if (string.IsNullOrWhiteSpace(typeTemplate))
			throw new InvalidOperationException("Type template must be set before building");

		return new TypeTemplateResult(typeTemplate, imports);
	}
}
