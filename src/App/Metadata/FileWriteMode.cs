namespace App.Metadata;

/// <summary>
/// When a generated file replaces one that already exists.
/// </summary>
internal enum FileWriteMode
{
    AlwaysOverwrite,

    /// <summary>
    /// Only when the new content differs from the file's.
    /// </summary>
    OnlyWhenModelChanged,

    /// <summary>
    /// Never: existing files are kept.
    /// </summary>
    OnlyWhenNew,
}
