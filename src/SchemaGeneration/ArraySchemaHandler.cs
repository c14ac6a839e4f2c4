/*
 * Takes schemas already classified as arrays, records the item type name on the node, registers
 * the node under the schema's path and marks the schema emitted. The item type is the referenced
 * key when the items are a reference, otherwise the resolver's built-in name for the items' type
 * and format.
 */
using Facades;

namespace SchemaGeneration
{
    /// <summary>
    /// Gives array nodes their item type: a reference, else the built-in type of the items.
    /// </summary>
    internal class ArraySchemaHandler : ISchemaHandler
    {
        private readonly TypeRegistry _typeRegistry;
        private readonly ITypeNameResolver _typeNameResolver;

        public ArraySchemaHandler(TypeRegistry typeRegistry, ITypeNameResolver typeNameResolver)
        {
            _typeRegistry = typeRegistry;
            _typeNameResolver = typeNameResolver;
        }

        public int GetPriority() => 50;

        public bool IsApplicableForSchema(SchemaContext context) => context.GetSchemaType().Kind == SchemaKind.Array;

        public void ProcessType(SchemaContext context)
        {
            var items = context.GetSchema().Items;
            // When the schema has no items, MapPrimitiveType receives empty strings for both the
            // type and the format.
            context.GetSchemaType().Array = new ArrayDetails
            {
                ItemTypeName = items?.Reference?.ReferenceV3 ?? _typeNameResolver.MapPrimitiveType(items?.Type ?? "", items?.Format ?? "")
            };
            _typeRegistry.Register(context.GetSchemaPath(), context.GetSchemaType(), context.GetSchema());
            context.SetSchemaWasEmited(true);
        }
    }
}
