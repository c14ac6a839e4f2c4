using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Registers each component schema under "#/components/schemas/{name}". A schema the reader
    /// left null (a broken reference in lenient mode) is skipped.
    /// </summary>
    internal class ComponentSchemaRegistrar : IComponentSchemaRegistrar
    {
        private readonly ISchemaRegistrar _schemaRegistrar;

        public ComponentSchemaRegistrar(ISchemaRegistrar schemaRegistrar)
        {
            _schemaRegistrar = schemaRegistrar;
        }

        public void Register(OpenApiDocument document)
        {
            if (document.Components?.Schemas == null)
                return;
            foreach (var schema in document.Components.Schemas)
            {
                if (schema.Value != null)
                    _schemaRegistrar.Register("#/components/schemas/" + schema.Key, schema.Value);
            }
        }
    }
}
