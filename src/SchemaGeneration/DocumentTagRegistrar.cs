using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Tags carry no schemas; operations take their tag when they are extracted.
    /// </summary>
    internal class DocumentTagRegistrar : IDocumentTagRegistrar
    {
        public void Register(OpenApiDocument document)
        {
        }
    }
}
