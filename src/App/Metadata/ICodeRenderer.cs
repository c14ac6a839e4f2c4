using CodeGen;

namespace App.Metadata;

/// <summary>
/// Renders the parts of a Java declaration.
/// </summary>
internal interface ICodeRenderer
{
    string RenderClassHeader(IClassModel typeDeclaration);

    string OpenBlock();

    string CloseBlock();
}
