using CodeGen;

namespace Builders;

/// <summary>
/// Collects extra files.
/// </summary>
internal interface IFileRegistry<out T>
{
	void AddFile(string fileName, Action<FileDefinition> configure, out FileOutput output);
}
