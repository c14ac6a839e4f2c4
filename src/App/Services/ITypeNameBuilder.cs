namespace App.Services;

/// <summary>
/// Writes the target-language name of a CLR type, generic arguments included.
/// </summary>
internal interface ITypeNameBuilder
{
    string BuildTypeName(Type type);
}
