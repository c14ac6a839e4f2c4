using System.Reflection;
using CodeGeneration;

namespace App.Services;

/// <summary>
/// A property whose type is a template, its placeholders replaced by the imports' names.
/// </summary>
internal abstract class RelationPropertyInfo : PropertyInfo
{
    public abstract bool? IsRequired { get; }

    public abstract string Template { get; }

    public abstract List<ImportEntry> Imports { get; }
}
