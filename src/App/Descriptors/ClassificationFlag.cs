namespace App.Descriptors
{
    /// <summary>
    /// What the union path found of a composite schema.
    /// </summary>
    internal enum ClassificationFlag
    {
        Intersection,
        Recursive
    }
}
