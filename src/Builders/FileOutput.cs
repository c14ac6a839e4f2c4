using CodeGen;

namespace Builders;

/// <summary>
/// A file of type templates the document writes besides its classes, such as the union types;
/// its lines are in its settings' content. As a binding it stands for the file's name.
/// </summary>
internal class FileOutput : ClassFile
{
	public FileOutput(OutputSettings settings)
		: base(settings)
	{
	}
}
