namespace App.Services;

/// <summary>
/// The annotations of one member.
/// </summary>
internal class MemberAnnotationEntry
{
    public string MemberName { get; init; } = string.Empty;

    public IEnumerable<Annotation> Annotations { get; init; } = Enumerable.Empty<Annotation>();
}
