using App.Metadata;

namespace App.Services;

/// <summary>
/// A class mapper that also gives the delimiters around generic arguments. The CodeGeneration
/// renderers use it as their IClassMapper too.
/// </summary>
internal interface ITypeMapper : IClassMapper
{
    (string Prefix, string Suffix) GetGenericDelimiters();
}
