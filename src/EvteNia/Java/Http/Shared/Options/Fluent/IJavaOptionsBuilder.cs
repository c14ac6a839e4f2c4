using System;
using System.Diagnostics.CodeAnalysis;

using EvteNia.Http.Shared;

namespace EvteNia.Java.Http.Shared.Options.Fluent;

/// <summary>
///     Builder interface for Java HTTP client options.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "Fluent API pattern uses static factory methods")]
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IJavaOptionsBuilder
{
    /// <summary>
    /// Generate Java records for model types.
    /// </summary>
    IJavaOptionsBuilder WithRecordsForModels();

    /// <summary>
    /// Generate Java POJOs instead of records for model types.
    /// </summary>
    IJavaOptionsBuilder WithPojosForModels();

    /// <summary>
    /// Enable Jakarta Bean Validation annotations (@NotNull, @Size, @Valid, etc.).
    /// </summary>
    IJavaOptionsBuilder WithValidationAnnotations();

    /// <summary>
    /// Enable JavaDoc documentation comments.
    /// </summary>
    IJavaOptionsBuilder WithDocumentation();

    /// <summary>
    /// Enable Lombok annotations (@Data, @Builder, etc.) for POJOs.
    /// </summary>
    IJavaOptionsBuilder WithLombok();

    /// <summary>
    /// Configures method naming for HTTP operations.
    /// </summary>
    /// <param name="methodNamesRule">A function that determines method names based on operation context.</param>
    /// <returns>The builder instance for fluent chaining.</returns>
    IJavaOptionsBuilder WithMethodNames(Func<IMethodNameContext, string> methodNamesRule);

    /// <summary>
    /// Set the threshold for generating options objects vs individual parameters.
    /// </summary>
    /// <param name="threshold">Maximum number of parameters before using options object.</param>
    IJavaOptionsBuilder WithOptionsObjectThreshold(int threshold);
}
