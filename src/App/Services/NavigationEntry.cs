using CodeGeneration;

namespace App.Services;

/// <summary>
/// The navigation template of a member and the imports that fill its placeholders.
/// </summary>
internal class NavigationEntry
{
    public string Name { get; init; } = string.Empty;

    public string Template { get; init; } = string.Empty;

    public List<ImportEntry>? Imports { get; init; }
}
