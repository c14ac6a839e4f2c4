namespace CodeGen;

/// <summary>
/// A builder that takes a visibility.
/// </summary>
internal interface IVisibilitySetter<T>
{
}
