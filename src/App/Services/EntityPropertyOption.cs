namespace App.Services;

/// <summary>
/// Whether an entity property may be left unset.
/// </summary>
internal class EntityPropertyOption : PropertyOption
{
}
