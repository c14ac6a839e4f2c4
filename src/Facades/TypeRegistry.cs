using Microsoft.OpenApi.Models;

namespace Facades;

/// <summary>
/// The keyed store of schema nodes the loading steps fill and the collector reads.
/// </summary>
internal abstract class TypeRegistry
{
    /// <summary>
    /// Registers a node under a key, with the schema it came from when there is one; a key
    /// registered again is overwritten.
    /// </summary>
    public abstract void Register(string key, SchemaNode node, OpenApiSchema? schema = null);

    /// <summary>
    /// The node registered under key; throws KeyNotFoundException for an unknown key.
    /// </summary>
    public abstract SchemaNode Get(string key);

    public abstract Dictionary<string, SchemaNode> GetAll();

    /// <summary>
    /// The key a schema object was registered under, or null.
    /// </summary>
    public abstract string? FindKey(OpenApiSchema schema);

    /// <summary>
    /// Resolves the type names the nodes store into links to the nodes they name.
    /// </summary>
    public abstract void LinkNodes();

    /// <summary>
    /// Resolves the type, array item and map value names of one property into node links.
    /// </summary>
    public abstract void Link(PropertyDefinition property);
}
