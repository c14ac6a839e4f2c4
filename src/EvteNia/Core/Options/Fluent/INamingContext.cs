using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Core.Options.Fluent;

/// <summary>
///     Naming context containing information about the element being named.
/// </summary>
[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Path", Justification = "Path is a descriptive property name for URL paths, not the keyword")]
public interface INamingContext
{
    /// <summary>
    /// Gets the type name being generated.
    /// </summary>
    string TypeName { get; }

    /// <summary>
    /// Gets the file name being generated.
    /// </summary>
    string FileName { get; }

    /// <summary>
    /// Gets the path being generated.
    /// </summary>
    string Path { get; }
}
