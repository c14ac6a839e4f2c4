namespace SchemaGeneration
{
    /// <summary>
    /// Registered by ServiceRegistry; no step of the loader calls it yet.
    /// </summary>
    internal interface ISchemaCompositionRegistrar
    {
    }
}
