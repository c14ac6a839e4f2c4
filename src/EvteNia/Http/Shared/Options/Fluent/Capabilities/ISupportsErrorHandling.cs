using System;
using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Http.Shared.Options.Fluent.Capabilities;

/// <summary>
///     Adds error handling capability to a builder.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "All parameters are validated at invocation time using guard clauses")]
public interface ISupportsErrorHandling<TBuilder> where TBuilder : ISupportsErrorHandling<TBuilder>
{
    /// <summary>
    ///     Configure how HTTP error status codes are handled.
    /// </summary>
    /// <remarks>
    ///     Default: Maps 404 to ApiResponse with IsNull=true.
    /// </remarks>
    TBuilder WithErrorHandling();

    /// <summary>
    ///     Configure error handling with a builder.
    /// </summary>
    /// <param name="configure">Builder configuration action.</param>
    TBuilder WithErrorHandling(Action<IErrorHandlingBuilder> configure);
}
