using App.Metadata;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CodeGen;

/// <summary>
/// Finds type declarations in Java source with regexes, without a full parse.
/// </summary>
internal class AnnotationParser : IAnnotationParser
{
	/// <summary>
	/// A format template whose {0} is the name to match as a whole identifier.
	/// </summary>
	public string PatternTemplate()
		=> "(?<![a-zA-Z0-9_]){0}(?![a-zA-Z0-9_])";

	/// <summary>
	/// Extracts a list of type definitions (classes, interfaces, enums) from the specified source content.
	/// </summary>
	/// <remarks>This method identifies type definitions by matching class, interface and enum
	/// declarations at the start of a line in the provided source content.</remarks>
	/// <param name="content">The source code content to analyze. Must not be null.</param>
	/// <returns>A list of <see cref="ParsedDeclaration"/> objects representing the types found in the content. The list is empty if no
	/// matching type definitions are found.</returns>
	public List<ParsedDeclaration> FindDeclarations(string content)
	{
		var blocks = new List<ParsedDeclaration>();

		// Pattern: class/interface/enum declarations
		var matches = StructurePattern.Matches(content);

		// Matches are processed in source order, including nested types, because the pattern is
		// line-anchored.
		foreach (Match match in matches)
		{
			string keyword = match.Groups[1].Value;
			string name = match.Groups[2].Value;

			DeclarationKind type;
			if (keyword == "interface")
				type = DeclarationKind.Interface;
			else if (keyword == "enum")
				type = DeclarationKind.Enum;
			else
				type = DeclarationKind.Class;

			var block = new ParsedDeclaration();
			block.UpdateClassName(name);
			block.UpdateClassType(type);
			// The raw keyword is kept so callers can still tell which declaration keyword was
			// found.
			block.UpdateAttribute(new Dictionary<string, object>
			{
				["Keyword"] = keyword
			});

			blocks.Add(block);
		}

		return blocks;
	}

	/// <summary>
	/// Removes comments and string literals from the specified content.
	/// </summary>
	/// <param name="content">The string content from which comments and string literals will be removed.</param>
	/// <returns>A new string with all comments and string literals removed.</returns>
	public string Normalize(string content)
	{
		// Remove single-line comments; a string literal is matched first and kept, so a "//" inside
		// it, as in a URL, starts no comment
		var result = Regex.Replace(content, @"(""(?:[^""\\\r\n]|\\.)*"")|//.*$", match => match.Groups[1].Success ? match.Value : "", RegexOptions.Multiline);

		// Remove multi-line comments
		result = Regex.Replace(result, @"/\*.*?\*/", "", RegexOptions.Singleline);

		// Remove string literals
		result = Regex.Replace(result, @"""(?:[^""\\]|\\.)*""", "", RegexOptions.Singleline);
		result = Regex.Replace(result, @"'(?:[^'\\]|\\.)+'", "", RegexOptions.Singleline);

		return result;
	}

	/// <summary>
	/// Needs the declaration at the start of a line, at most one modifier from the group, and a
	/// name with a capital first letter. Lowercase or package-private-with-two-modifiers
	/// declarations are not found.
	/// </summary>
	private static readonly Regex StructurePattern = new(@"^\s*(?:public|protected)?\s*(?:abstract\s+|final\s+|static\s+)?(class|interface|enum)\s+([A-Z][a-zA-Z0-9_]*)",
		RegexOptions.Multiline | RegexOptions.Compiled);
}
