namespace App.Services;

/// <summary>
/// A described member of a type, matched to a property by name.
/// </summary>
internal class PropertyDescriptor
{
    public string Name { get; init; } = string.Empty;

    public bool IsOptional { get; init; }
}
