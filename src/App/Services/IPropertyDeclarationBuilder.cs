using System.Reflection;

namespace App.Services;

/// <summary>
/// Writes the declaration of a type's property, indented for the type's body.
/// </summary>
internal interface IPropertyDeclarationBuilder
{
    string BuildPropertyDeclaration(Type type, PropertyInfo property);
}
