/*
 * Records a parsed declaration's name, kind and attribute map in private fields, each replaced
 * whole by its Update method.
 */
using System.Collections.Generic;
using CodeGen;

namespace App.Metadata;

/// <summary>
/// A type declaration found in source text.
/// </summary>
internal class ParsedDeclaration
{
    private string? _className;
    private DeclarationKind _classType;
    private Dictionary<string, object>? _attributes;

    public void UpdateClassName(string className) => _className = className;

    public void UpdateClassType(DeclarationKind classType) => _classType = classType;

    /// <summary>
    /// Keeps the caller's dictionary reference.
    /// </summary>
    public void UpdateAttribute(Dictionary<string, object> attributes) => _attributes = attributes;
}
