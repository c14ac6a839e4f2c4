namespace App.Services;

/// <summary>
/// Whether a relation property may be left unset.
/// </summary>
internal class RelationPropertyOption : PropertyOption
{
}
