using System.Reflection;

namespace App.Services;

/// <summary>
/// Names the member a property of a type is declared as.
/// </summary>
internal interface IPropertyNameResolver
{
    string GetPropertyName(Type type, PropertyInfo property);
}
