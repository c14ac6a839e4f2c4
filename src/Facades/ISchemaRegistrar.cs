using Microsoft.OpenApi.Models;

namespace Facades;

/// <summary>
/// Registers one schema, of any kind, under a registry key.
/// </summary>
internal interface ISchemaRegistrar
{
    void Register(string path, OpenApiSchema schema);
}
