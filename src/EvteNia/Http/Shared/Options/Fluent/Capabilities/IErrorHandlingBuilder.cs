using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Http.Shared.Options.Fluent.Capabilities;

/// <summary>
///     Builder for configuring error handling.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Array parameters are validated at invocation time")]
public interface IErrorHandlingBuilder
{
    /// <summary>
    ///     Return null for specific HTTP status codes.
    /// </summary>
    /// <param name="statusCodes">Status codes (e.g., 404).</param>
    IErrorHandlingBuilder ReturnNullFor(params int[] statusCodes);

    /// <summary>
    ///     Return an ApiResponse for specific HTTP status codes.
    /// </summary>
    /// <param name="statusCodes">Status codes (e.g., 400, 500).</param>
    IErrorHandlingBuilder ReturnErrorFor(params int[] statusCodes);

    /// <summary>
    ///     Throw an exception for specific HTTP status codes.
    /// </summary>
    /// <param name="statusCodes">Status codes (e.g., 401, 403).</param>
    IErrorHandlingBuilder ThrowFor(params int[] statusCodes);
}
