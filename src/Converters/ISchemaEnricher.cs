using Facades;

namespace Converters
{
    /// <summary>
    /// Writes the members of one model class from its schema.
    /// </summary>
    internal interface ISchemaEnricher
    {
        void Enrich(ModelTypeDefinition definition, SchemaNode schema);
    }
}
