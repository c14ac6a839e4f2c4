namespace Builders;

/// <summary>
/// Collects extra files.
/// </summary>
internal interface IFileRegistry<T>
{
}
