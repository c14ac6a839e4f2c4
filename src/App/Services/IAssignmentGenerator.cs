namespace App.Services;

/// <summary>
/// Writes the field assignments of a type's constructor.
/// </summary>
internal interface IAssignmentGenerator
{
}
