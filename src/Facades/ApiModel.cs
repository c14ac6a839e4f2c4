/*
 * Holds the schemas and operations that a document conversion yields; SetOperations replaces the
 * whole operation list.
 */
using CodeGen;

namespace Facades;

internal class ApiModel
{
    public List<SchemaNode> Schemas                { get; set; } = new();
    public List<OperationContext> Operations       { get; set; } = new();

    public void SetOperations(List<OperationContext> operations)
    {
        Operations = operations;
    }
}
