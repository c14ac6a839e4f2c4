namespace App.Services;

/// <summary>
/// Changes the name written for a type, seen from the type whose member refers to it.
/// </summary>
internal interface ITypeNameDecorator
{
    string Decorate(string name, Type type, Type ownerType);
}
