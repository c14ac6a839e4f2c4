using System;
using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Core.Options.Fluent.Contexts;

/// <summary>
///     Internal context for configuring diagnostics and file management.
/// </summary>
/// <remarks>
///     This context is available via reflection for CLI/builder integration.
/// </remarks>
[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "Fluent API pattern uses static factory methods")]
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IDiagnosticsContext<out TOptions>
{
    /// <summary>
    ///     Configure diagnostics and logging options.
    /// </summary>
    /// <param name="configure">Action to configure diagnostics.</param>
    /// <returns>The options instance for further chaining.</returns>
    TOptions WithDiagnostics(Action<IDiagnosticsBuilder> configure);
}

/// <summary>
///     Internal context for file management options.
/// </summary>
/// <remarks>
///     This context is available via reflection for CLI/builder integration.
/// </remarks>
[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "Fluent API pattern uses static factory methods")]
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface IFileManagementContext<out TOptions>
{
    /// <summary>
    ///     Configure file management behavior.
    /// </summary>
    /// <param name="configure">Action to configure file management.</param>
    /// <returns>The options instance for further chaining.</returns>
    TOptions WithFileManagement(Action<IFileManagementBuilder> configure);
}

/// <summary>
///     Internal context for naming options.
/// </summary>
/// <remarks>
///     This context is available via reflection for CLI/builder integration.
/// </remarks>
[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "Fluent API pattern uses static factory methods")]
[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Delegate parameters are validated at invocation time")]
public interface INamingContext<out TOptions>
{
    /// <summary>
    ///     Configure naming rules for generated code.
    /// </summary>
    /// <param name="configure">Action to configure naming rules.</param>
    /// <returns>The options instance for further chaining.</returns>
    TOptions WithNaming(Action<INamingBuilder> configure);
}
