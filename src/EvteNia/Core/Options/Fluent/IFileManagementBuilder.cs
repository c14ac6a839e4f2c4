using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Core.Options.Fluent;

/// <summary>
///     Builder for configuring file management options.
/// </summary>
/// <example>
/// <code>
/// options.WithFileManagement(fm => fm
///     .CleanDirectories("generated")
///     .AlwaysOverwrite())
/// </code>
/// </example>
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Array parameters are validated at invocation time")]
public interface IFileManagementBuilder
{
    /// <summary>
    ///     Clean the entire destination directory before generation.
    /// </summary>
    /// <returns>The builder for method chaining.</returns>
    IFileManagementBuilder CleanDestination();

    /// <summary>
    ///     Clean specific directories before generation.
    /// </summary>
    /// <param name="directories">Directory names to clean.</param>
    /// <returns>The builder for method chaining.</returns>
    IFileManagementBuilder CleanDirectories(params string[] directories);

    /// <summary>
    ///     Always overwrite existing files.
    /// </summary>
    /// <returns>The builder for method chaining.</returns>
    IFileManagementBuilder AlwaysOverwrite();

    /// <summary>
    ///     Only overwrite files when the source model has changed.
    /// </summary>
    /// <returns>The builder for method chaining.</returns>
    IFileManagementBuilder OnlyWhenModelChanged();

    /// <summary>
    ///     Only create new files, never overwrite existing ones.
    /// </summary>
    /// <returns>The builder for method chaining.</returns>
    IFileManagementBuilder OnlyWhenNew();
}
