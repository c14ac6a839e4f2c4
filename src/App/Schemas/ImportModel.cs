namespace App.Schemas;

/// <summary>
/// One member imported from a class.
/// </summary>
internal class ImportModel
{
	public string Name { get; init; } = string.Empty;
}
