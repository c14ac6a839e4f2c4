using System.Diagnostics.CodeAnalysis;

namespace EvteNia.OpenApi.Models;

/// <summary>
/// Provides context information for an operation during filtering operations.
/// </summary>
public interface IOperationContext
{
    /// <summary>
    /// Gets the HTTP method of the operation (GET, POST, PUT, DELETE, etc.).
    /// </summary>
    string HttpMethod { get; }

    /// <summary>
    /// Gets the operation ID for the operation being evaluated (e.g., "getUserById").
    /// </summary>
    string OperationId { get; }

    /// <summary>
    /// Gets the path for the operation being evaluated (e.g., "/users/{id}").
    /// </summary>
    string Path { get; }

    /// <summary>
    /// Gets the service tag associated with this operation.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "string is appropriate for string tags")]
    string ServiceTag { get; }
}
