using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Callbacks need no step of their own: SchemaReferenceWalker registers their inline schemas
    /// once the named schemas exist.
    /// </summary>
    internal class CallbackSchemaRegistrar : ICallbackSchemaRegistrar
    {
        public void Register(OpenApiDocument document)
        {
        }
    }
}
