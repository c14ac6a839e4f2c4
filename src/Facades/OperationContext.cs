using EvteNia.OpenApi.Models;
using SchemaGeneration;

namespace Facades;

/// <summary>
/// One operation of the document: where it lives, its parameters (the request body among them)
/// and its response, each typed by a property definition linked to the registry.
/// </summary>
internal class OperationContext : IOperationContext
{
    public string HttpMethod { get; set; } = "";

    public string OperationId { get; set; } = "";

    public string Path { get; set; } = "";

    public string ServiceTag { get; set; } = "";

    public string? Summary { get; set; }

    public string? Description { get; set; }

    public bool Deprecated { get; set; }

    public List<ParameterDescriptor> Parameters { get; set; } = new();

    public ResponseDescriptor? Response { get; set; }

    /// <summary>The names of the security schemes the operation requires.</summary>
    public List<string> Security { get; set; } = new();
}
