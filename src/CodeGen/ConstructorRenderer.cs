using App.Metadata;
using System.Linq;
using System.Text;

namespace CodeGen;

/// <summary>
/// Renders a Java constructor. Lines are separated with AppendLine, so the separator is
/// Environment.NewLine, not "\n".
/// </summary>
internal class ConstructorRenderer : IConstructorRenderer
{
	/// <summary>
	/// Generates a constructor code block for the specified type, including the super call and field assignments.
	/// </summary>
	/// <param name="block">The type for which to generate the constructor.</param>
	/// <returns>A string containing the constructor code for the specified type, or an empty string if no constructor parameters are
	/// present.</returns>
	public string RenderConstructor(TypeModel block)
	{
		// Null, a missing list or an empty list all give an empty string, so there is never a
		// constructor with no parameters.
		if (block == null || block.Constructor == null || !block.Constructor.Any())
			return string.Empty;

		StringBuilder sb = new();
		string indent = GetIndentString(block.IndentLevel);

		// The leading newline separates the constructor from the member written before it.
		sb.AppendLine();
		sb.Append(indent);
		sb.Append("public " + block.ClassName + "(");

		// Parameters are written in list order, for example "public Foo(String a, int b) {".
		for (int i = 0; i < block.Constructor.Count; i++)
		{
			var parameter = block.Constructor[i];

			sb.Append(parameter.Type + " " + parameter.Name);

			if (i < block.Constructor.Count - 1)
				sb.Append(", ");
		}

		sb.Append(") {");

		// The super call must be the first statement in a Java constructor, so it is written
		// before any assignment.
		if (block.Inherits != null)
		{
			sb.AppendLine();
			sb.Append(GetIndentString(block.IndentLevel + 1));
			sb.Append("super(");
			sb.Append(string.Join(", ", block.Inherits.Parameters.Select(x => x.ValueRaw)));
			sb.Append(");");
		}

		// Only parameters with a non-empty Assignment get a field assignment, and it always
		// assigns the parameter itself.
		foreach (var param in block.Constructor.Where(p => !string.IsNullOrEmpty(p.Assignment)))
		{
			sb.AppendLine();
			sb.Append(GetIndentString(block.IndentLevel + 1));
			sb.Append("this." + param.Name + " = " + param.Name + ";");
		}

		// Attribute values are written raw as extra statements after the assignments.
		if (block.Attributes != null && block.Attributes.Any())
		{
			foreach (var attr in block.Attributes)
			{
				sb.AppendLine();
				sb.Append(GetIndentString(block.IndentLevel + 1));
				sb.Append(attr.Value);
			}
		}

		sb.AppendLine();
		sb.Append(indent);
		sb.Append("}");

		return sb.ToString();
	}

	/// <summary>
	/// Returns no additional content for the specified type.
	/// </summary>
	/// <returns>An empty string.</returns>
	public string RenderNothing(TypeModel block) => string.Empty;

	/// <summary>
	/// Returns a string containing only whitespace characters representing the specified indentation level.
	/// </summary>
	/// <param name="indent">The number of indentation levels to include in the returned string. Each level corresponds to four space characters.</param>
	/// <returns>A string consisting of spaces, where the length is equal to 4 multiplied by the specified indentation level.</returns>
	private string GetIndentString(int indent) => new(' ', indent * 4);
}
