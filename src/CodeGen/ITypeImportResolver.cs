namespace CodeGen;

/// <summary>
/// Gives the Java import lines that rendered types need.
/// </summary>
internal interface ITypeImportResolver
{
    List<string> GetImports(IEnumerable<Type> types);

    /// <summary>
    /// The imports that generated Java text uses, found by its usage markers.
    /// </summary>
    List<string> GetImports(string javaType);
}
