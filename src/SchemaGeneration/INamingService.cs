namespace SchemaGeneration
{
    /// <summary>
    /// Turns parameter names into Java names.
    /// </summary>
    internal interface INamingService
    {
        /// <summary>
        /// A valid Java variable name for the parameter, e.g. "X-Request-Id" gives "xRequestId".
        /// </summary>
        string ToVariableName(string name);
    }
}
