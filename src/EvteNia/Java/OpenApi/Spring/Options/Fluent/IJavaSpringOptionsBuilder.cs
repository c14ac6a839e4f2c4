using System.Diagnostics.CodeAnalysis;

using EvteNia.Http.Shared.Options.Fluent.Capabilities;

namespace EvteNia.Java.OpenApi.Spring.Options.Fluent;

/// <summary>
///     Builder interface for Java Spring Boot-specific HTTP client options.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "String parameters are validated at invocation time")]
public interface IJavaSpringOptionsBuilder : ISupportsErrorHandling<IJavaSpringOptionsBuilder>,
    ISupportsTimeout<IJavaSpringOptionsBuilder>,
    ISupportsBaseUrlEnvVar<IJavaSpringOptionsBuilder>,
    ISupportsBearerAuth<IJavaSpringOptionsBuilder>,
    ISupportsBasicAuth<IJavaSpringOptionsBuilder>,
    ISupportsRetries<IJavaSpringOptionsBuilder>,
    ISupportsCustomHeaders<IJavaSpringOptionsBuilder>
{
    /// <summary>
    /// Generate REST Client for Java calls.
    /// </summary>
    IJavaSpringOptionsBuilder WithRestClient();

    /// <summary>
    /// Generate Web Client for Java calls (WebFlux-based reactive client).
    /// </summary>
    IJavaSpringOptionsBuilder WithWebClient();

    /// <summary>
    /// Use @Component annotation instead of @Service for client classes.
    /// </summary>
    IJavaSpringOptionsBuilder WithComponentAnnotation();

    /// <summary>
    /// Configure base URL property name for application.yml integration.
    /// </summary>
    IJavaSpringOptionsBuilder WithBaseUrlProperty(string propertyName);

    /// <summary>
    /// Generate constructor injection instead of @Autowired field injection.
    /// </summary>
    IJavaSpringOptionsBuilder WithConstructorInjection();

    /// <summary>
    /// Enable documentation (JavaDoc-style comments on classes and methods).
    /// </summary>
    IJavaSpringOptionsBuilder WithDocumentation();
}
