namespace App.Services;

/// <summary>
/// The indentation of a type's member declarations.
/// </summary>
internal interface IIndentationProvider
{
    string GetIndentation(Type type);
}
