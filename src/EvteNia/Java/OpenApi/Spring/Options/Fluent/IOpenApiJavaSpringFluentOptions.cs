using System;
using System.Diagnostics.CodeAnalysis;

using EvteNia.Core.Options.Fluent;
using EvteNia.Java.Http.Shared.Options.Fluent;
using EvteNia.OpenApi.Options.Fluent;

namespace EvteNia.Java.OpenApi.Spring.Options.Fluent;

/// <summary>
///     Interface for OpenAPI Java Spring fluent options providing builder-style configuration.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "Fluent API pattern uses static factory methods")]
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IOpenApiJavaSpringFluentOptions
{
    /// <summary>
    ///     Configures HTTP client generation options using a builder.
    /// </summary>
    /// <param name="configure">Action to configure HTTP client options.</param>
    /// <returns>The options instance for method chaining.</returns>
    IOpenApiJavaSpringFluentOptions WithJavaOptions(Action<IJavaOptionsBuilder> configure);

    /// <summary>
    ///     Configures Spring Boot-specific options using a builder.
    /// </summary>
    /// <param name="configure">Action to configure Spring Boot-specific options.</param>
    /// <returns>The options instance for method chaining.</returns>
    IOpenApiJavaSpringFluentOptions WithSpringOptions(Action<IJavaSpringOptionsBuilder> configure);

    /// <summary>
    ///     Configures OpenAPI schema processing options using a builder.
    /// </summary>
    /// <param name="configure">Action to configure OpenAPI options.</param>
    /// <returns>The options instance for method chaining.</returns>
    IOpenApiJavaSpringFluentOptions WithOpenApiOptions(Action<IOpenApiOptionsBuilder> configure);

    /// <summary>
    ///     Configures naming rules for generated code.
    /// </summary>
    /// <param name="configure">Action to configure naming rules.</param>
    /// <returns>The options instance for method chaining.</returns>
    IOpenApiJavaSpringFluentOptions WithNaming(Action<INamingBuilder> configure);

    /// <summary>
    ///     Configures file management behavior.
    /// </summary>
    /// <param name="configure">Action to configure file management.</param>
    /// <returns>The options instance for method chaining.</returns>
    IOpenApiJavaSpringFluentOptions WithFileManagement(Action<IFileManagementBuilder> configure);

    /// <summary>
    ///     Configures diagnostics and logging.
    /// </summary>
    /// <param name="configure">Action to configure diagnostics.</param>
    /// <returns>The options instance for method chaining.</returns>
    IOpenApiJavaSpringFluentOptions WithDiagnostics(Action<IDiagnosticsBuilder> configure);
}
