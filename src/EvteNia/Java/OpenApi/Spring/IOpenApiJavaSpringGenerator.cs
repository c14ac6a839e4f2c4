namespace EvteNia.Java.OpenApi.Spring;

/// <summary>
/// Simplified interface for generating HTTP clients from OpenAPI specifications for Spring Boot.
/// </summary>
public interface IOpenApiJavaSpringGenerator
{
    /// <summary>
    /// Executes the HTTP client generation process.
    /// </summary>
    void Execute();
}
