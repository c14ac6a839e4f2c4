using System;

namespace App.Metadata;

/// <summary>
/// Maps .NET types to Java type names.
/// </summary>
internal interface IClassMapper
{
    string MapTypeName(Type type);
}
