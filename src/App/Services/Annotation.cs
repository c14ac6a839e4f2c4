namespace App.Services;

/// <summary>
/// An annotation of a member, written by an IAnnotationRenderer.
/// </summary>
internal class Annotation
{
}
