namespace CodeGen;

/// <summary>
/// An enum being defined in the document.
/// </summary>
internal interface EnumTypeDefinition
{
}
