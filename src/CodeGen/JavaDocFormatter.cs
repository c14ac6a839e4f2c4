using App.Metadata;
using System.Text.RegularExpressions;

namespace CodeGen;

/// <summary>
/// Renders comment text as Java comments. Text that would end the comment early is escaped first.
/// </summary>
internal class JavaDocFormatter : ICommentFormatter
{
	/// <summary>
	/// Formats the specified comment as a Java block comment.
	/// </summary>
	public string FormatBlockComment(string input, string indentLevel)
	{
		if (string.IsNullOrWhiteSpace(input))
			return string.Empty;

		// Replace block comment terminators with escaped versions
		input = input
			.Replace("/*", "/\\*")
			.Replace("*/", "*\\/");

		string xmlToJavadoc = ConvertCSharpXmlToJavaDoc(input);

		// Build the final block comment
		return "/**\n" +
			 " * " + xmlToJavadoc + "\n" +
			" */\n";
	}

	/// <summary>
	/// Formats the specified comment as a single-line comment.
	/// </summary>
	public string FormatLineComment(string input)
	{
		if (string.IsNullOrWhiteSpace(input))
			return string.Empty;

		// Replace block comment terminators with escaped versions
		input = input
			.Replace("/*", "/\\*")
			.Replace("*/", "*\\/");

		// Newlines inside the input are not prefixed, so the text should be a single line.
		return "// " + input + "\n";
	}

	// Converts C# XML documentation to Java Javadoc format.
	private string ConvertCSharpXmlToJavaDoc(string csharpDoc)
	{
		// The tags are rewritten with regexes. Tags containing nested markup are left as they are.
		string result = csharpDoc;

		// Remove summary tags with potential leading/trailing whitespace
		result = Regex.Replace(result, @"<summary>\s*", "");
		result = Regex.Replace(result, @"\s*</summary>", "");

		// Convert param tags
		result = Regex.Replace(result, @"<param name=""([^""]+)""\s*>([^<]*)</param>", "@param $1 $2");

		// Convert returns tags
		result = Regex.Replace(result, @"<returns>([^<]*)</returns>", "@return $1");

		// Convert see tags
		result = Regex.Replace(result, @"<see cref=""([^""]+)""/>", "{@link $1}");

		return result.Trim();
	}
}
