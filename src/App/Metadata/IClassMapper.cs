using System;

namespace App.Metadata;

/// <summary>
/// Maps .NET types to Java type names.
/// </summary>
internal interface IClassMapper
{
    string MapTypeName(Type type);

    /// <summary>
    /// Whether MapTypeName has a Java name for the type.
    /// </summary>
    bool CanMap(Type type);

    /// <summary>
    /// Whether a mapped type is a value type, which has a default value.
    /// </summary>
    bool IsValueType(Type type);

    (string Prefix, string Suffix) GetCollectionDelimiters();

    (string Prefix, string Suffix) GetMapDelimiters();

    /// <summary>
    /// Written between a map's key and value types.
    /// </summary>
    string GetMapSeparator();
}
