namespace Builders;

/// <summary>
/// A builder that takes imports.
/// </summary>
internal interface IImportSetter<T>
{
}
