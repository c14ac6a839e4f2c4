using App.Metadata;
using App.Services;
using System.Text;

namespace CodeGen;

/// <summary>
/// Java formatting: four spaces per level and "\n" line endings.
/// </summary>
internal class Indenter : IFormatting, IIndentationProvider
{
	/// <summary>
	/// The members of a type sit one level inside it.
	/// </summary>
	public string GetIndentation(Type type)
		=> Indent(1);

	/// <summary>
	/// Generates an indentation string based on the specified indentation level where each level
	/// represents four spaces.
	/// </summary>
	/// <param name="indentLevel">The number of indentation levels to apply. Each level corresponds to four space characters.</param>
	/// <returns>A string containing the total number of spaces corresponding to the specified indentation level.</returns>
	public string Indent(int indentLevel)
		=> new(' ', indentLevel * 4);

	/// <summary>
	/// Formats a template string by applying an additional indent to any lines that start with a period (.), typically
	/// used for chained method calls in code generation.
	/// </summary>
	/// <remarks>This method is useful when generating code that relies on method chaining, ensuring that
	/// subsequent method calls are visually offset from the main code block. Lines beginning with a period will receive
	/// one additional indent level unless they directly follow a line that opens a block, while other lines are formatted
	/// based on their code block structure. Lines beginning with a closing brace are outdented by one level.</remarks>
	/// <param name="input">The template text to format. Lines are indented according to code block nesting. Lines starting with a period
	/// receive an extra indent to distinguish chained method calls. May be null or empty.</param>
	/// <param name="isEnd">Not used.</param>
	/// <returns>A formatted string with indentation applied. Lines are indented to reflect code block nesting and method
	/// chaining. Returns the original string if input is null or empty.</returns>
	public string Reindent(string input, bool isEnd)
	{
		if (string.IsNullOrEmpty(input))
			return input;

		// Split lines
		var lines = input.Split('\n');
		// Split always returns at least one element, so this check never returns here.
		if (lines.Length == 0)
			return input;

		var output = new StringBuilder();
		// Starts at level 1 because the text is assumed to sit inside a class body. For example, a
		// top-level line gets 4 spaces.
		int indentLevel = 1; // Base indent for class content

		// Track whether the previous line opened a block
		bool previousLineOpenedBlock = false;

		// Extra indent for chained calls
		string extraIndent = "    ";

		// Every kept line is preceded by "\n", so the output starts with a newline and has none at
		// the end. Blank lines are dropped.
		for (int i = 0; i < lines.Length; i++)
		{
			var rawLine = lines[i];
			var trimmed = rawLine.TrimStart();

			// Skip empty lines
			if (string.IsNullOrWhiteSpace(trimmed))
			{
				continue;
			}

			// Start each line on a new line
			if (i == 0)
			{
				output.Append('\n');
			}
			else
			{
				output.Append('\n');
			}

			// Handle closing braces first (reduce indent before writing)
			if (trimmed.StartsWith("}"))
			{
				// Decrementing before the indent is computed puts a closing brace at the level of
				// its opening line. Unbalanced braces can drive the level below zero, which would
				// make the string constructor throw.
				indentLevel--;
			}

			// Compute indentation for this line
			var indent = new string(' ', indentLevel * 4);

			// A chained ".call()" line gets 4 extra spaces unless the line before it opened a
			// block.
			if (trimmed.StartsWith(".") && previousLineOpenedBlock == false)
			{
				indent += extraIndent;
			}

			// Write indent and line
			output.Append(indent);
			output.Append(trimmed);

			// Handle opening braces (increase indent after writing)
			if (trimmed.TrimEnd().EndsWith("{") && trimmed.TrimEnd().EndsWith("\\{") == false)
			{
				indentLevel++;
				previousLineOpenedBlock = true;
			}
			else
			{
				previousLineOpenedBlock = false;
			}
		}

		return output.ToString();
	}

	/// <summary>
	/// Retrieves the string used by this instance.
	/// </summary>
	/// <returns>A string containing a single newline character ("\n").</returns>
	public string NewLine() => "\n";

	/// <summary>
	/// Returns the relative path unchanged. The other two paths are not used.
	/// </summary>
	public string Passthrough(string relativePath, string? customFilePath, string? ownerFilePath)
		=> relativePath;
}
