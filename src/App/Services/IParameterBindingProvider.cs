namespace App.Services;

/// <summary>
/// The properties a constructor parameter of a type is assigned to.
/// </summary>
internal interface IParameterBindingProvider
{
    ParameterBinding GetBinding(Type type, int index);
}
