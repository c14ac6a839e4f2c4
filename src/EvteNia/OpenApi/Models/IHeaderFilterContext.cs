using System.Diagnostics.CodeAnalysis;

namespace EvteNia.OpenApi.Models;

/// <summary>
/// Provides context information for a header during filtering operations.
/// </summary>
public interface IHeaderFilterContext
{
    /// <summary>
    /// Gets the name of the header being evaluated for filtering.
    /// </summary>
    string HeaderName { get; }

    /// <summary>
    /// Gets a value indicating whether the header is marked as required in the OpenAPI specification.
    /// </summary>
    bool IsRequired { get; }

    /// <summary>
    /// Gets the service name (tag) associated with this header filtering context.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "string is appropriate for string tags")]
    string? ServiceName { get; }

    /// <summary>
    /// Gets the HTTP method for the operation associated with this header (GET, POST, PUT, DELETE, etc.).
    /// </summary>
    string HttpMethod { get; }

    /// <summary>
    /// Gets the operation ID of the operation associated with this header (e.g., "getUserById").
    /// </summary>
    string OperationId { get; }
}
