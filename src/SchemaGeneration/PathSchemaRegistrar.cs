/*
 * Walks every path item and hands each inline schema it finds to the shared ISchemaRegistrar. The
 * key is a JSON-pointer string built from where the schema sits. Path-level parameters come first.
 * Then, for each operation, the code visits its parameters, request body content, and each
 * response's content and headers. RegisterInline drops any schema that carries a Reference.
 */
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Registers the inline schemas of each operation (parameters, request body, responses and
    /// response headers) and of path-level parameters under JSON-pointer paths such as
    /// "#/paths/~1pets/get/responses/200/content/application~1json/schema". Referenced schemas are
    /// registered under their own component path.
    /// </summary>
    internal class PathSchemaRegistrar : IPathSchemaRegistrar
    {
        private readonly ISchemaRegistrar _schemaRegistrar;

        public PathSchemaRegistrar(ISchemaRegistrar schemaRegistrar)
        {
            _schemaRegistrar = schemaRegistrar;
        }

        public void Register(OpenApiDocument document)
        {
            if (document.Paths == null)
                return;
            foreach (var path in document.Paths)
            {
                // Each "/" in the path becomes "~1", so "/pets/{id}" gives "#/paths/~1pets~1{id}".
                string pathContext = "#/paths/" + path.Key.Replace("/", "~1");
                // Parameters are keyed by their index in the list, e.g. ".../parameters/0/schema".
                // Reordering the specification therefore changes the keys.
                for (int i = 0; i < path.Value.Parameters.Count; i++)
                    RegisterInline(pathContext + "/parameters/" + i + "/schema", path.Value.Parameters[i].Schema);

                foreach (var operation in path.Value.Operations)
                {
                    // The operation type is lowercased, so Get gives ".../get".
                    string context = pathContext + "/" + operation.Key.ToString().ToLowerInvariant();
                    var parameters = operation.Value.Parameters;
                    for (int i = 0; i < parameters.Count; i++)
                        RegisterInline(context + "/parameters/" + i + "/schema", parameters[i].Schema);

                    // A missing request body becomes an empty dictionary, so the loop simply runs
                    // zero times.
                    foreach (var content in operation.Value.RequestBody?.Content ?? new Dictionary<string, OpenApiMediaType>())
                        RegisterInline(context + "/requestBody/content/" + content.Key.Replace("/", "~1") + "/schema", content.Value.Schema);

                    foreach (var response in operation.Value.Responses)
                    {
                        // The response key is used as written, e.g. "200" or "default".
                        string responseContext = context + "/responses/" + response.Key;
                        foreach (var content in response.Value.Content)
                            RegisterInline(responseContext + "/content/" + content.Key.Replace("/", "~1") + "/schema", content.Value.Schema);
                        foreach (var header in response.Value.Headers)
                            RegisterInline(responseContext + "/headers/" + header.Key + "/schema", header.Value.Schema);
                    }
                }
            }
        }

        private void RegisterInline(string path, OpenApiSchema? schema)
        {
            if (schema != null && schema.Reference == null)
                _schemaRegistrar.Register(path, schema);
        }
    }
}
