using Builders;

namespace CodeGen;

/// <summary>
/// The body of a class as the generators write it: lines in call order (import lines among them
/// are moved to the file header), class annotations and data members.
/// </summary>
internal class FileScope
{
    private readonly List<(string Text, FluentTypeOptions? Bindings)> _lines = new();
    private readonly List<string> _annotations = new();
    private readonly List<string> _dataMembers = new();

    public IReadOnlyList<(string Text, FluentTypeOptions? Bindings)> Lines => _lines;

    public IReadOnlyList<string> Annotations => _annotations;

    public IReadOnlyList<string> DataMembers => _dataMembers;

    public void AddLine(string text)
    {
        _lines.Add((text, null));
    }

    /// <summary>
    /// Adds a line whose placeholders the writer binds; they are replaced when the file is rendered.
    /// </summary>
    public void AddLine(string text, Action<ITemplateParameters> bind)
    {
        var bindings = new FluentTypeOptions();
        bind(bindings);
        _lines.Add((text, bindings));
    }

    public void Annotation(string annotation)
    {
        _annotations.Add(annotation);
    }

    public void AddDataMember(string member)
    {
        _dataMembers.Add(member);
    }
}
