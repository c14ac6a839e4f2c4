namespace SchemaGeneration
{
    /// <summary>
    /// Gives the return type text of an operation's method.
    /// </summary>
    internal interface IReturnTypeGenerator
    {
        string GetReturnType(object operation);
    }
}
