namespace App.Schemas;

/// <summary>
/// Base of the writers that turn output paths into package and import lines.
/// </summary>
internal abstract class PackageWriterBase
{
}
