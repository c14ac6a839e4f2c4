using System;

namespace App.Metadata;

/// <summary>
///     Formats names for generated packages.
/// </summary>
internal interface IPackageWriter
{
    string FormatImports(ImportSource source);

    /// <summary>
    /// Always takes three name parts as separate strings.
    /// </summary>
    string FormatFullName(string fileName, string typeFileName, string typeImportName);

    string FileExtension(Type type);

    string FormatPackage(string relativePath);
}
