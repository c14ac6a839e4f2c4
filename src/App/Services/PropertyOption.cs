using System.Reflection;

namespace App.Services;

/// <summary>
/// Whether a property of a type may be left unset.
/// </summary>
internal class PropertyOption
{
    public PropertyInfo? Property { get; init; }

    public bool IsOptional { get; init; }
}
