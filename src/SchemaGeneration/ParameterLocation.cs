namespace SchemaGeneration
{
    /// <summary>
    /// Where an operation parameter travels; the request body is a parameter in Body.
    /// </summary>
    internal enum ParameterLocation
    {
        Path,
        Query,
        Header,
        Cookie,
        Body
    }
}
