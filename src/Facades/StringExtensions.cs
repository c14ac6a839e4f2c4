using System.Text;

namespace Facades;

internal static class StringExtensions
{
	/// <summary>
	/// Lowercases the text and puts the separator before each uppercase letter after the first,
	/// for example "MyApp" gives "my_app".
	/// </summary>
	public static string ToSnakeCase(this string name, string separator)
	{
		if (string.IsNullOrEmpty(name))
			return name;

		var result = new StringBuilder();
		for (int i = 0; i < name.Length; i++)
		{
			char c = name[i];
			if (i > 0 && char.IsUpper(c))
				result.Append(separator);
			result.Append(char.ToLowerInvariant(c));
		}

		return result.ToString();
	}
}
