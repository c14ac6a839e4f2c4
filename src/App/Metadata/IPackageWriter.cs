using System;

namespace App.Metadata;

/// <summary>
///     Formats names for generated packages.
/// </summary>
internal interface IPackageWriter
{
    string FormatName(ImportSource source);

    /// <summary>
    /// Always takes three name parts as separate strings.
    /// </summary>
    string FormatQualifiedName(string first, string second, string third);

    string FormatTypeName(Type type);

    string FormatIdentifier(string value);
}
