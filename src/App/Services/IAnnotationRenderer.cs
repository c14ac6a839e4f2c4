namespace App.Services;

/// <summary>
/// Writes an annotation of a member.
/// </summary>
internal interface IAnnotationRenderer
{
    string Render(Annotation annotation, bool inline, bool qualified);
}
