namespace App.Services;

/// <summary>
/// The types a run looks at.
/// </summary>
internal interface ITypeSource
{
    IEnumerable<Type> GetTypes();
}
