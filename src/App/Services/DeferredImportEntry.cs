using CodeGeneration;

namespace App.Services;

/// <summary>
/// A placeholder replaced by text made when the template is resolved.
/// </summary>
internal class DeferredImportEntry : ImportEntry
{
    public Func<string> Resolver { get; init; } = () => string.Empty;
}
