/*
 * Works out which import statements a piece of Java source needs by searching it for known usages.
 * FindRequiredImports checks every entry of the usage map and skips an import whose class matches
 * the class the content declares. It adds the statement when the usage appears. A set removes
 * duplicates, so Optional< and Optional. together give one statement. The result is a list in the
 * set's enumeration order.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Facades;

internal class ImportResolver
{
	/// <summary>
	/// Keys are the text searched for and values are the full import statements. Keys that end in
	/// '&lt;', contain a dot or start with '@' are matched as plain substrings, and the rest are
	/// matched as whole words.
	/// </summary>
	private static readonly Dictionary<string, string> _usageToImportMap = new()
	{
		{ "List<", "import java.util.List;" },
		{ "Map<", "import java.util.Map;" },
		{ "Set<", "import java.util.Set;" },
		{ "ArrayList<", "import java.util.ArrayList;" },
		{ "HashMap<", "import java.util.HashMap;" },
		{ "HashSet<", "import java.util.HashSet;" },
		{ "LinkedList<", "import java.util.LinkedList;" },
		{ "TreeMap<", "import java.util.TreeMap;" },
		{ "TreeSet<", "import java.util.TreeSet;" },
		{ "Optional<", "import java.util.Optional;" },
		{ "Optional.", "import java.util.Optional;" },
		{ "Collections.", "import java.util.Collections;" },
		{ "Arrays.", "import java.util.Arrays;" },
		{ "Objects.", "import java.util.Objects;" },
		{ "Stream<", "import java.util.stream.Stream;" },
		{ "Collectors.", "import java.util.stream.Collectors;" },
		{ ".stream()", "import java.util.stream.Stream;" },
		{ "LocalDateTime", "import java.time.LocalDateTime;" },
		{ "LocalDate", "import java.time.LocalDate;" },
		{ "Instant", "import java.time.Instant;" },
		{ "Duration", "import java.time.Duration;" },
		{ "ZonedDateTime", "import java.time.ZonedDateTime;" },
		{ "UUID", "import java.util.UUID;" },
		{ "BigDecimal", "import java.math.BigDecimal;" },
		{ "BigInteger", "import java.math.BigInteger;" },
		{ "StringBuilder", "import java.lang.StringBuilder;" },
		{ "Matcher", "import java.util.regex.Matcher;" },
		{ "@NotNull", "import jakarta.validation.constraints.NotNull;" },
		{ "@Min(", "import jakarta.validation.constraints.Min;" },
		{ "@Max(", "import jakarta.validation.constraints.Max;" },
		{ "@Size(", "import jakarta.validation.constraints.Size;" },
		{ "@Email", "import jakarta.validation.constraints.Email;" },
		{ "@Pattern(", "import jakarta.validation.constraints.Pattern;" },
		{ "@JsonProperty(", "import com.fasterxml.jackson.annotation.JsonProperty;" },
		{ "@Data", "import lombok.Data;" },
		{ "@NoArgsConstructor", "import lombok.NoArgsConstructor;" },
		{ "@AllArgsConstructor", "import lombok.AllArgsConstructor;" }
	};

	/// <summary>
	/// Names that need no import. Only whole-word keys are checked against it, so of the map's keys
	/// only StringBuilder is ever skipped by it.
	/// </summary>
	private static readonly HashSet<string> _alwaysImported = new()
	{
		"Object", "String", "Integer", "Long", "Double", "Float", "Boolean", "Byte", "Short",
		"Character", "Number", "Comparable", "Iterable", "StringBuilder", "StringBuffer",
		"Throwable", "Exception", "RuntimeException", "Error", "Thread", "Runnable", "Class",
		"System", "Math", "Enum", "Void"
	};

	/// <summary>
	/// Identifies usages in the file content that require corresponding java.util or other imports.
	/// </summary>
	public static List<string> FindRequiredImports(string content)
	{
		HashSet<string> required = new();

		string? currentClassName = ExtractClassName(content);

		foreach (KeyValuePair<string, string> kvp in _usageToImportMap)
		{
			string usage = kvp.Key;
			string importStatement = kvp.Value;

			// For example, content declaring class Optional gets no java.util.Optional import from
			// either Optional key.
			string? importedClassName = ExtractClassNameFromImport(importStatement);
			if (importedClassName != null && importedClassName == currentClassName)
				continue;

			if (usage.EndsWith("<") || usage.Contains(".") || usage.StartsWith("@"))
			{
				if (content.Contains(usage))
				{
					required.Add(importStatement);
				}
			}
			else
			{
				if (_alwaysImported.Contains(usage))
					continue;

				// The lookbehind also rejects '@'. The boundaries keep LocalDate from matching
				// inside LocalDateTime, so content with only LocalDateTime gets only that import.
				var pattern = @"(?<![a-zA-Z0-9_@])" + Regex.Escape(usage) + @"(?![a-zA-Z0-9_])";
				if (Regex.IsMatch(content, pattern))
				{
					required.Add(importStatement);
				}
			}
		}

		return new List<string>(required);
	}

	/// <summary>
	/// Extracts the main class name from the code content.
	/// </summary>
	private static string? ExtractClassName(string content)
	{
		// Takes the first word after class, interface or enum anywhere in the content, or null
		// when none occurs.
		var match = Regex.Match(content, @"(?:class|interface|enum)\s+(\w+)");
		return match.Success ? match.Groups[1].Value : null;
	}

	/// <summary>
	/// Extracts the imported class name from an import statement.
	/// </summary>
	private static string? ExtractClassNameFromImport(string importStatement)
	{
		// Takes the last dotted segment before the semicolon; for example, import
		// jakarta.validation.constraints.Size; gives Size.
		var match = Regex.Match(importStatement, @"import\s+[\w.]+\.(\w+);");
		return match.Success ? match.Groups[1].Value : null;
	}
}
