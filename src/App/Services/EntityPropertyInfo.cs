using System.Reflection;

namespace App.Services;

/// <summary>
/// A property written with a type name of its own instead of a CLR property type.
/// </summary>
internal abstract class EntityPropertyInfo : PropertyInfo
{
    public abstract bool? IsRequired { get; }

    public abstract string TypeName { get; }
}
