using System.Reflection;
using System.Runtime.CompilerServices;

namespace App.Services;

/// <summary>
/// What reflection tells of the CLR types a run writes classes for: the names types are declared
/// under, which types are the run's own, and which properties must be set.
/// </summary>
internal class ReflectedTypes : ITypeNameProvider, IKnownTypeRegistry, IRequirementChecker
{
    private readonly IReadOnlyCollection<Type> _types;

    public ReflectedTypes(IEnumerable<Type> types)
    {
        _types = types.Select(type => type.IsGenericType ? type.GetGenericTypeDefinition() : type).Distinct().ToList();
    }

    /// <summary>
    /// The declared name without its generic arity, e.g. "Page" for Page`1.
    /// </summary>
    public string GetSimpleName(Type type)
    {
        var arity = type.Name.IndexOf('`');
        return arity < 0 ? type.Name : type.Name[..arity];
    }

    public string GetQualifiedName(Type type)
    {
        return type.Namespace == null ? GetSimpleName(type) : type.Namespace + "." + GetSimpleName(type);
    }

    public IReadOnlyCollection<Type> GetKnownTypes()
    {
        return _types;
    }

    /// <summary>
    /// A property declared with the C# required modifier.
    /// </summary>
    public bool IsRequired(Type type, PropertyInfo property)
    {
        return property.IsDefined(typeof(RequiredMemberAttribute), false);
    }

    /// <summary>
    /// Value types always have a default value.
    /// </summary>
    public bool HasDefaultValue(Type type)
    {
        return type.IsValueType;
    }
}
