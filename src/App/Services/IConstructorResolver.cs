using System.Reflection;

namespace App.Services;

/// <summary>
/// The parameters of the constructor a type is built with.
/// </summary>
internal interface IConstructorResolver
{
    ParameterInfo[] GetConstructorParameters(Type type);
}
