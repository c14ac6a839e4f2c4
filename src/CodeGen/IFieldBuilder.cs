namespace CodeGen;

/// <summary>
/// A builder that builds fields.
/// </summary>
internal interface IFieldBuilder<T>
{
}
