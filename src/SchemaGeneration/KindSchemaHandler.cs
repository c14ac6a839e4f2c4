/*
 * Sets each schema node's kind from the injected resolver, so later handlers can test it.
 */
namespace SchemaGeneration
{
    /// <summary>
    /// Runs first and sets the kind of the node.
    /// </summary>
    internal class KindSchemaHandler : ISchemaHandler
    {
        private readonly ISchemaKindResolver _schemaKindResolver;

        public KindSchemaHandler(ISchemaKindResolver schemaKindResolver)
        {
            _schemaKindResolver = schemaKindResolver;
        }

        /// <summary>
        /// Priority 100 runs ahead of ObjectSchemaHandler's 50, whose applicability check reads
        /// this kind.
        /// </summary>
        public int GetPriority() => 100;

        public bool IsApplicableForSchema(SchemaContext context) => true;

        public void ProcessType(SchemaContext context)
        {
            // Overwrites any kind already on the node.
            context.GetSchemaType().Kind = _schemaKindResolver.DetermineSchemaKind(context.GetSchema());
        }
    }
}
