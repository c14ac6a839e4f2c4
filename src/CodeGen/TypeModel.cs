/*
 * Holds plain, settable data for rendering a constructor: parameters that may carry an assignment,
 * an optional base call whose arguments are raw text, and extra statements. The parameter list,
 * base call, statement list and assignments may stay null, while the string properties start
 * empty.
 */
namespace CodeGen;

/// <summary>
/// What a constructor is rendered from: its parameters, the base constructor call and extra
/// statements.
/// </summary>
internal class TypeModel
{
    public List<Parameter>? Constructor { get; set; }

    public int IndentLevel { get; set; }

    public string ClassName { get; set; } = string.Empty;

    public BaseCall? Inherits { get; set; }

    public List<Statement>? Attributes { get; set; }

    internal class Parameter
    {
        public string Type { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public string? Assignment { get; set; }
    }

    internal class BaseCall
    {
        public List<Argument> Parameters { get; set; } = new();
    }

    internal class Argument
    {
        public string ValueRaw { get; set; } = string.Empty;
    }

    internal class Statement
    {
        public string Value { get; set; } = string.Empty;
    }
}
