using System.Reflection;

namespace App.Services;

/// <summary>
/// Properties that get no assignment.
/// </summary>
internal interface IPropertyExclusionFilter
{
    bool IsExcluded(PropertyInfo property);
}
