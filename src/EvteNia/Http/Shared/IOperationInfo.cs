using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Http.Shared;

/// <summary>
/// Represents information about an HTTP operation.
/// </summary>
public interface IOperationInfo
{
    /// <summary>
    /// Gets the operation identifier.
    /// </summary>
    string OperationId { get; }

    /// <summary>
    /// Gets the HTTP method (GET, POST, PUT, DELETE, etc.).
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "This property specifically represents an HTTP method name")]
    string HttpMethod { get; }

    /// <summary>
    /// Gets the operation summary.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Summary", Justification = "Summary is a descriptive property name for operation descriptions")]
    string Summary { get; }

    /// <summary>
    /// Gets the operation description.
    /// </summary>
    string Description { get; }
}
