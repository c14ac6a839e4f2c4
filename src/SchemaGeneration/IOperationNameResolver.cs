namespace SchemaGeneration
{
    /// <summary>
    /// Names operations; App.Bindings.OperationNameResolver implements it.
    /// </summary>
    internal interface IOperationNameResolver
    {
        string BuildMethodRouteName(string httpMethod, string path);
    }
}
