namespace CodeGen;

/// <summary>
/// Where one output goes: its name, its folder under the package root and its file name.
/// </summary>
internal class OutputSettings
{
    public string Name { get; set; } = string.Empty;

    public string OutputPath { get; set; } = string.Empty;

    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// The file name an output takes when none is given: its name.
    /// </summary>
    public string DefaultFileName => Name;

    /// <summary>
    /// The lines of a file of type templates, as its module options write them.
    /// </summary>
    public FileScope Content { get; } = new();
}
