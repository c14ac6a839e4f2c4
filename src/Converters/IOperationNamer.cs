namespace Converters
{
    /// <summary>
    /// Turns names into PascalCase.
    /// </summary>
    internal interface IOperationNamer
    {
        string ToPascalCase(string name);
    }
}
