using Builders;

namespace CodeGen;

/// <summary>
/// One class of the document and its output settings. As a binding it stands for the class, so a
/// placeholder bound to it becomes the class's final name.
/// </summary>
internal class ClassFile : BindingInfo
{
    public ClassFile(OutputSettings settings)
    {
        Settings = settings;
    }

    public OutputSettings Settings { get; }

    public FileScope Body { get; } = new();

    /// <summary>
    /// Fills the class body; repeated calls add to the same body.
    /// </summary>
    public void WithBody(Action<FileScope> configure)
    {
        configure(Body);
    }
}
