using App.Metadata;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CodeGen;

/// <summary>
/// Java naming rules: camelCase members and SCREAMING_SNAKE_CASE constants.
/// </summary>
internal class NameConverter : INameConverter
{
	/// <summary>
	/// Normalizes runs of consecutive uppercase letters in the specified name.
	/// </summary>
	public string ToPascalCase(string name)
		=> CollapseCapitalRuns(name);

	/// <summary>
	/// Converts a property name from PascalCase or similar casing to camelCase.
	/// </summary>
	public string LowerFirst(string propertyName)
	{
		if (string.IsNullOrEmpty(propertyName))
			return propertyName;

		// Only the first character changes, for example "UserId" becomes "userId".
		return char.ToLower(propertyName[0]) + propertyName.Substring(1);
	}

	/// <summary>
	/// Converts the specified name to upper snake case and prefixes it with an underscore when it starts with a digit.
	/// </summary>
	public string ToConstantName(string propertyName)
	{
		var result = ConvertToScreamingSnakeCase(propertyName);

		// A Java identifier can't start with a digit, so "2FA" becomes "_2_FA".
		if (!string.IsNullOrEmpty(result) && char.IsDigit(result[0]))
			result = "_" + result;

		return result;
	}

	/// <summary>
	/// Returns the separator placed between words.
	/// </summary>
	public string WordSeparator() => "_";

	/// <summary>
	/// Returns the file type reference unchanged.
	/// </summary>
	/// <param name="fileName">The file type reference.</param>
	/// <param name="type">The type being referenced.</param>
	/// <param name="isNullable">Whether the data should be made nullable.</param>
	/// <returns>The unchanged file type reference.</returns>
	public string Passthrough(string fileName, Type type, bool isNullable) => fileName;

	/// <summary>
	/// Converts a name from PascalCase to camelCase by lowering its first character.
	/// </summary>
	public string ToCamelCase(string name)
	{
		if (string.IsNullOrEmpty(name))
			return name;

		return char.ToLower(name[0]) + name.Substring(1);
	}

	/// <summary>
	/// Converts runs of two or more uppercase letters into a capitalized word, for example "URLValue" becomes "UrlValue".
	/// </summary>
	private static string CollapseCapitalRuns(string pascalCase)
	{
		if (string.IsNullOrEmpty(pascalCase))
			return pascalCase;

		// The first capital of each run is kept and the rest are lowercased, for example
		// "HTTPServer" becomes "HttpServer" and "ID" becomes "Id".
		return CapitalRunPattern.Replace(pascalCase, m =>
		{
			var value = m.Value;
			return value[0] + value.Substring(1).ToLowerInvariant();
		});
	}

	/// <summary>
	/// Converts a given string to SCREAMING_SNAKE_CASE (uppercase with underscores).
	/// Special handling for consecutive uppercase sequences.
	/// </summary>
	private static string ConvertToScreamingSnakeCase(string input)
	{
		if (string.IsNullOrEmpty(input))
			return input;

		// Already upper snake case? Skip processing.
		if (input!.All(c => char.IsUpper(c) || c == '_' || char.IsDigit(c)))
			return input;

		var result = new StringBuilder();
		bool previousCharWasUpper = false;
		bool previousCharWasUnderscore = false;

		for (int i = 0; i < input.Length; i++)
		{
			char currentChar = input[i];
			bool isCurrentCharUpper = char.IsUpper(currentChar);

			// Handle underscores (preserve them)
			if (currentChar == '_')
			{
				result.Append('_');
				previousCharWasUnderscore = true;
				previousCharWasUpper = false;
				continue;
			}

			// Add underscore before capital letters (but not at start, not after underscore, and not for consecutive capitals)
			if (i > 0 && isCurrentCharUpper && !previousCharWasUnderscore)
			{

				// For consecutive capitals, only add underscore if the next char is lowercase
				if (!previousCharWasUpper)
				{
					result.Append('_');
				}
				else if (i + 1 < input!.Length && char.IsLower(input[i + 1]))
				{
					result.Append('_');
				}
			}

			// Convert to uppercase
			result.Append(char.ToUpper(currentChar));

			previousCharWasUpper = isCurrentCharUpper;
			previousCharWasUnderscore = false;
		}

		return result.ToString();
	}

	/// <summary>
	/// Matches two or more capitals followed by a capitalized word, the end of the string or a
	/// digit.
	/// </summary>
	private static readonly Regex CapitalRunPattern = new Regex(@"([A-Z]{2,})(?=[A-Z][a-z]|$|\d)", RegexOptions.Compiled);
}
