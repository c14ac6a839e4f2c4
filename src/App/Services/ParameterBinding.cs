using System.Reflection;

namespace App.Services;

/// <summary>
/// The properties a constructor parameter can be assigned to: those whose value on Source is one of
/// Values.
/// </summary>
internal class ParameterBinding
{
    public IEnumerable<PropertyInfo> Properties { get; init; } = Enumerable.Empty<PropertyInfo>();

    public object? Source { get; init; }

    public IEnumerable<object?> Values { get; init; } = Enumerable.Empty<object?>();
}
