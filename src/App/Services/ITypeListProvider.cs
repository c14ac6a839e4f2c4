namespace App.Services;

/// <summary>
/// Lists the flagged types of a type source.
/// </summary>
internal interface ITypeListProvider
{
}
