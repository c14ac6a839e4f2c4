namespace Builders;

/// <summary>
/// A file the document writes besides the one being built.
/// </summary>
internal class FileOutput
{
}
