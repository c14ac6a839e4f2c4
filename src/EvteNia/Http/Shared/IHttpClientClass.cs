using System.Diagnostics.CodeAnalysis;

namespace EvteNia.Http.Shared;

/// <summary>
///     Context for HTTP client class.
/// </summary>
[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Class", Justification = "Class is a descriptive term for HTTP client class contexts")]
public interface IHttpClientClass
{
    /// <summary>
    /// Read-only name, reached by naming rules through IMethodNameContext.ServiceClass.
    /// </summary>
    string Name { get; }
}
