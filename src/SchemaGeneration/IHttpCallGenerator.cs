namespace SchemaGeneration
{
    /// <summary>
    /// Writes the body of an operation's method: the RestClient call chain.
    /// </summary>
    internal interface IHttpCallGenerator
    {
        string GenerateOperationWithOptions(object obj, ClientGeneratorOptions? options);
    }
}
