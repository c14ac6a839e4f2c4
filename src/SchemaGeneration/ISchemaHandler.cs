namespace SchemaGeneration
{
    /// <summary>
    /// One step of SchemaProcessor; every applicable handler runs, highest priority first.
    /// </summary>
    internal interface ISchemaHandler
    {
        int GetPriority();

        bool IsApplicableForSchema(SchemaContext context);

        void ProcessType(SchemaContext context);
    }
}
