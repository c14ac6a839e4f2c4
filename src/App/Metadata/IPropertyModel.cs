using System.Collections.Generic;

namespace App.Metadata;

/// <summary>
/// A property to render as a Java field, or as a constructor call when IsConstructor is set.
/// </summary>
internal class IPropertyModel
{
    public List<string>? CustomAttributes { get; set; }

    public bool IsConstructor { get; set; }

    public string Type { get; set; } = string.Empty;

    public string Id { get; set; } = string.Empty;
}
