namespace App.Services;

/// <summary>
/// A definition that can be flagged.
/// </summary>
internal interface IFlagged
{
    bool IsFlagged { get; }
}
