using System.Collections.Generic;
using App.Services;
using CodeGeneration;

namespace App.Metadata;

/// <summary>
/// A property to render as a Java field, or as a constructor call when IsConstructor is set.
/// The members after Id describe a property made from a CLR property (PropertyMetadataBuilder).
/// </summary>
internal class PropertyModel
{
    public List<string>? CustomAttributes { get; set; }

    public bool IsConstructor { get; set; }

    public string Type { get; set; } = string.Empty;

    public string Id { get; set; } = string.Empty;

    public bool IsOptional { get; set; }

    public bool IsInherited { get; set; }

    /// <summary>
    /// Whether the owning type is an interface.
    /// </summary>
    public bool IsInterface { get; set; }

    public bool RequiresInitializer { get; set; }

    public InitializerKind InitializerKind { get; set; }

    public string? InitializerValue { get; set; }

    public bool IsNullableValue { get; set; }

    public Func<Type, string>? TypeNameFormatter { get; set; }

    public Type? PropertyType { get; set; }

    public Type? OwnerType { get; set; }

    public NavigationInfo? Navigation { get; set; }

    public bool HasDescriptor { get; set; }

    public List<ImportEntry>? Imports { get; set; }
}
