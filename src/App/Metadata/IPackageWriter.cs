using System;

namespace App.Metadata;

/// <summary>
///     Formats names for generated packages.
/// </summary>
internal interface IPackageWriter
{
    string FormatImport(ImportSource source);

    /// <summary>
    /// Always takes three name parts as separate strings.
    /// </summary>
    string FormatQualifiedName(string fileName, string typeFileName, string typeImportName);

    string GetFileExtension(Type type);

    string FormatPackageStatement(string relativePath);
}
