namespace CodeGen;

/// <summary>
/// A file being defined in the document, besides its classes.
/// </summary>
internal interface FileDefinition : IHandlerRegistry<FileDefinition>
{
}
