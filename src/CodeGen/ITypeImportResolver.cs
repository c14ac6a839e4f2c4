namespace CodeGen;

/// <summary>
/// Gives the Java import lines that rendered types need.
/// </summary>
internal interface ITypeImportResolver
{
    List<string> GetImports(IEnumerable<Type> types);
}
