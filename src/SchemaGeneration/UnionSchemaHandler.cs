/*
 * Hands each schema whose resolved kind is Union to an ItemUnionRegistrar, keyed by the schema
 * path, and then marks the schema as emitted. The registrar is built once per handler, from the
 * TypeRegistry passed in and a new TypeNameResolver.
 */
using Facades;

namespace SchemaGeneration
{
    /// <summary>
    /// Registers oneOf/anyOf schemas as union nodes, as ItemUnionRegistrar does.
    /// </summary>
    internal class UnionSchemaHandler : ISchemaHandler
    {
        private readonly ItemUnionRegistrar _unionRegistrar;

        public UnionSchemaHandler(TypeRegistry typeRegistry, ISchemaKindResolver schemaKindResolver)
        {
            _unionRegistrar = new ItemUnionRegistrar(typeRegistry, new TypeNameResolver());
        }

        public int GetPriority() => 50;

        public bool IsApplicableForSchema(SchemaContext context) => context.GetSchemaType().Kind == SchemaKind.Union;

        public void ProcessType(SchemaContext context)
        {
            _unionRegistrar.Register(context.GetSchemaPath(), context.GetSchema());
            // The emitted flag is set only after Register returns, so a registration that throws
            // leaves the flag unset.
            context.SetSchemaWasEmited(true);
        }
    }
}
