using App.Services;
using CodeGen;

namespace App.Metadata;

/// <summary>
/// Renders the parts of a Java declaration.
/// </summary>
internal interface ICodeRenderer
{
    string RenderClassHeader(IClassModel typeDeclaration);

    /// <summary>
    /// The extends and implements part of a declaration, with its leading space; empty when none.
    /// </summary>
    string RenderInterfaces(IInterfaceModel inheritance);

    /// <summary>
    /// A field: its annotations, each on its own line, then its declaration.
    /// </summary>
    string RenderProperty(PropertyModel prop);

    /// <summary>
    /// An enum body from the brace after the header to the closing brace.
    /// </summary>
    string RenderEnum(IEnumModel enumDeclaration);

    /// <summary>
    /// The initializer a required member of the named Java type gets.
    /// </summary>
    InitializerKind GetInitializer(string typeName);

    string OpenBlock();

    string CloseBlock();
}
