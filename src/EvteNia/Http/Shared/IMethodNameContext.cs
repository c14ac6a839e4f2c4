using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Http.Shared;

/// <summary>
/// Represents the method name context for HTTP client generation.
/// </summary>
public interface IMethodNameContext
{
    /// <summary>
    /// Gets the current operation information.
    /// </summary>
    IOperationInfo CurrentOperation { get; }

    /// <summary>
    /// Gets the service class information.
    /// </summary>
    IHttpClientClass ServiceClass { get; }

    /// <summary>
    /// Gets all operations for the current service.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Property represents operational data, not configuration. Setter allows context initialization.")]
    IReadOnlyList<IOperationInfo> AllServiceOperations { get; }

    /// <summary>
    /// Gets the default method name that would be used.
    /// </summary>
    string DefaultMethodName { get; }
}
