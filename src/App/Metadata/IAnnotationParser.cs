using System.Collections.Generic;

namespace App.Metadata;

/// <summary>
///     Parses declarations from source text.
/// </summary>
internal interface IAnnotationParser
{
    /// <summary>
    ///     Gets the root name.
    /// </summary>
    string GetRootName();

    /// <summary>
    ///     Finds the operations declared in the given text.
    /// </summary>
    List<ParsedDeclaration> FindOperations(string source);

    /// <summary>
    ///     Normalizes the given value.
    /// </summary>
    string Normalize(string value);
}
