/*
 * Handles object-kind schemas by passing their path and schema to a SchemaConverter, then marking
 * the context as emitted.
 */
using App.Schemas;
using Facades;

namespace SchemaGeneration
{
    /// <summary>
    /// Registers object schemas as SchemaConverter does.
    /// </summary>
    internal class ObjectSchemaHandler : ISchemaHandler
    {
        private readonly SchemaConverter _converter;

        public ObjectSchemaHandler(TypeRegistry typeRegistry, ISchemaKindResolver schemaKindResolver, ITypeNameResolver typeNameResolver)
        {
            // Each handler builds its own converter over the registry and resolvers it is given.
            _converter = new SchemaConverter(typeRegistry, schemaKindResolver, typeNameResolver);
        }

        /// <summary>
        /// Lower than KindSchemaHandler's 100, so the kind is already set when
        /// IsApplicableForSchema runs.
        /// </summary>
        public int GetPriority() => 50;

        public bool IsApplicableForSchema(SchemaContext context) => context.GetSchemaType().Kind == SchemaKind.Object;

        public void ProcessType(SchemaContext context)
        {
            _converter.Register(context.GetSchemaPath(), context.GetSchema());
            // Set only after Register returns, so a throwing Register leaves the flag unset.
            context.SetSchemaWasEmited(true);
        }
    }
}
