namespace Builders;

/// <summary>
/// A writer that takes extra files to write along with the one being built.
/// </summary>
internal interface IDeferredWriter<T>
{
	void AddOutput(FileOutput output);
}
