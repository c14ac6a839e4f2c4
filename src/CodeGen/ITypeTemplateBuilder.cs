namespace CodeGen;

/// <summary>
/// Holds a type template until it is built.
/// </summary>
internal interface ITypeTemplateBuilder
{
}
