/*
 * Walks the component headers of a document and hands each inline header schema to the schema
 * registrar under a pointer-style key.
 */
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Registers the inline schemas of the component headers under
    /// "#/components/headers/{name}/schema".
    /// </summary>
    internal class HeaderSchemaRegistrar : IHeaderSchemaRegistrar
    {
        private readonly ISchemaRegistrar _schemaRegistrar;

        public HeaderSchemaRegistrar(ISchemaRegistrar schemaRegistrar)
        {
            _schemaRegistrar = schemaRegistrar;
        }

        public void Register(OpenApiDocument document)
        {
            // A document without components or headers registers nothing.
            if (document.Components?.Headers == null)
                return;
            foreach (var item in document.Components.Headers)
            {
                var schema = item.Value.Schema;
                // Headers without a schema are skipped, and so are headers whose schema is a
                // reference. A header "X-Rate-Limit" gives the key
                // "#/components/headers/X-Rate-Limit/schema".
                if (schema != null && schema.Reference == null)
                    _schemaRegistrar.Register("#/components/headers/" + item.Key + "/schema", schema);
            }
        }
    }
}
