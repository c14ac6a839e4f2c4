using System.Collections.Generic;

namespace App.Metadata;

/// <summary>
///     Parses declarations from source text.
/// </summary>
internal interface IAnnotationParser
{
    /// <summary>
    ///     Gets the format template whose {0} is the name to match as a whole identifier.
    /// </summary>
    string PatternTemplate();

    /// <summary>
    ///     Finds the type declarations in the given text.
    /// </summary>
    List<ParsedDeclaration> FindDeclarations(string source);

    /// <summary>
    ///     Normalizes the given value.
    /// </summary>
    string Normalize(string value);
}
