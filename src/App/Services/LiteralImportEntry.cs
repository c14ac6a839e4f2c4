using CodeGeneration;

namespace App.Services;

/// <summary>
/// A placeholder replaced by text as written.
/// </summary>
internal class LiteralImportEntry : ImportEntry
{
    public string Literal { get; init; } = string.Empty;
}
