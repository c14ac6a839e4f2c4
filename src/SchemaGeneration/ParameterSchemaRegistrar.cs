/*
 * Walks the document's component parameters and passes each inline schema to the shared
 * ISchemaRegistrar, keyed by the parameter's component name. A document without components or
 * parameters registers nothing.
 */
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Registers the inline schemas of the component parameters under
    /// "#/components/parameters/{name}/schema".
    /// </summary>
    internal class ParameterSchemaRegistrar : IParameterSchemaRegistrar
    {
        private readonly ISchemaRegistrar _schemaRegistrar;

        public ParameterSchemaRegistrar(ISchemaRegistrar schemaRegistrar)
        {
            _schemaRegistrar = schemaRegistrar;
        }

        public void Register(OpenApiDocument document)
        {
            if (document.Components?.Parameters == null)
                return;
            foreach (var item in document.Components.Parameters)
            {
                var schema = item.Value.Schema;
                // A schema that carries a Reference is skipped, so only inline schemas receive a
                // key here.
                if (schema != null && schema.Reference == null)
                    _schemaRegistrar.Register("#/components/parameters/" + item.Key + "/schema", schema);
            }
        }
    }
}
