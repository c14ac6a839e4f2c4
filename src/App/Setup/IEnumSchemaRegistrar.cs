using Microsoft.OpenApi.Models;

namespace App.Setup
{
    /// <summary>
    /// The last registration step of the pipeline; WebhookSchemaExtractor implements it.
    /// </summary>
    internal interface IEnumSchemaRegistrar
    {
        void CollectWebhooks(OpenApiDocument document);
    }
}
