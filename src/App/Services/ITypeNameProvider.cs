namespace App.Services;

/// <summary>
/// The name a type is declared under, without or with its namespace.
/// </summary>
internal interface ITypeNameProvider
{
    string GetSimpleName(Type type);

    string GetQualifiedName(Type type);
}
