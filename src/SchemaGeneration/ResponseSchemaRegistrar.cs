/*
 * Walks each component response and each of its media types. Every inline schema goes to the
 * shared ISchemaRegistrar, keyed by the response name and the escaped media type.
 */
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Registers the inline schemas of the component responses under
    /// "#/components/responses/{name}/content/{media type}/schema".
    /// </summary>
    internal class ResponseSchemaRegistrar : IResponseSchemaRegistrar
    {
        private readonly ISchemaRegistrar _schemaRegistrar;

        public ResponseSchemaRegistrar(ISchemaRegistrar schemaRegistrar)
        {
            _schemaRegistrar = schemaRegistrar;
        }

        public void Register(OpenApiDocument document)
        {
            if (document.Components?.Responses == null)
                return;
            foreach (var item in document.Components.Responses)
            {
                foreach (var content in item.Value.Content)
                {
                    var schema = content.Value.Schema;
                    // Slashes in the media type become "~1". Response "Error" with
                    // "application/json" gives
                    // "#/components/responses/Error/content/application~1json/schema". Schemas
                    // that carry a Reference get no key here.
                    if (schema != null && schema.Reference == null)
                        _schemaRegistrar.Register("#/components/responses/" + item.Key + "/content/" + content.Key.Replace("/", "~1") + "/schema", schema);
                }
            }
        }
    }
}
