using CodeGeneration;

namespace App.Services;

/// <summary>
/// A member's navigation: its template, the imports and the template with them replaced.
/// </summary>
internal class NavigationInfo
{
    public string Template { get; set; } = string.Empty;

    public List<ImportEntry>? Imports { get; set; }

    public string ResolvedTemplate { get; set; } = string.Empty;
}
