namespace App.Services;

/// <summary>
/// Writes values as target-language literals.
/// </summary>
internal interface IValueFormatter
{
}
