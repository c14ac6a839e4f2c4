namespace App.Schemas;

/// <summary>
/// Writes array and enum references into the document.
/// </summary>
internal interface IArrayWriter<T>
{
}
