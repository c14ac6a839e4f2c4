using EvteNia.Core.Options.Fluent.Contexts;

namespace EvteNia.Core.Options.Fluent;

/// <summary>
///     The generator's own options: naming, file management and diagnostics.
/// </summary>
public interface IOptions : INamingContext<IOptions>, IFileManagementContext<IOptions>, IDiagnosticsContext<IOptions>
{
}
