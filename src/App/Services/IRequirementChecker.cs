using System.Reflection;

namespace App.Services;

/// <summary>
/// Which members must be set, and which types have a default value to set them to.
/// </summary>
internal interface IRequirementChecker
{
    bool IsRequired(Type type, PropertyInfo property);

    bool HasDefaultValue(Type type);
}
