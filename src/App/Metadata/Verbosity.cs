namespace App.Metadata;

/// <summary>
///     Level of diagnostic output.
/// </summary>
internal enum Verbosity
{
    /// <summary>
    /// Values start at 1, so default(Verbosity) is zero and names no member.
    /// </summary>
    Quiet = 1,
    Normal = 2,
    Detailed = 3,
    Trace = 4,
}
