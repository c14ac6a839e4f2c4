/*
 * Attaches the context's configured output files to each type definition that has a schema under
 * the same key, then lets the schema enricher decorate that definition.
 */
using App.Descriptors;
using Builders;
using Facades;

namespace Converters
{
    /// <summary>
    /// 为类型定义附加特性文件
    /// </summary>
    internal class OperationEnricher : IEntryProcessor
    {
        private ConversionContext _context;
        private ISchemaEnricher _enricher;

        public OperationEnricher(ConversionContext context, ISchemaEnricher enricher)
        {
            _context = context;
            _enricher = enricher;
        }

        /// <summary>
        /// Each of the three outputs that is set is added to the class body before Enrich runs.
        /// Definitions without a matching schema get neither outputs nor enrichment. The casts
        /// throw if a definition or its body lacks the builder or writer interface.
        /// </summary>
        public void ProcessEntries()
        {
            foreach (var entry in _context.TypeDefinitions)
            {
                var name = entry.Key;
                var definition = entry.Value;
                if (_context.SchemaDefinitions.TryGetValue(name, out var schema))
                {
                    ApplyAttribute(_context.PrimaryOutput);
                    ApplyAttribute(_context.SecondaryOutput);
                    ApplyAttribute(_context.TertiaryOutput);
                    _enricher.Enrich(definition, schema);
                }

                // The local function reads the current iteration's definition, so each call
                // configures that entry.
                void ApplyAttribute(FileOutput attribute)
                {
                    if (attribute != null)
                    {
                        ((IFileBuilder<ModelTypeDefinition>)definition).Configure(body => ((IDeferredWriter<IClassBody>)body).AddOutput(attribute));
                    }
                }
            }
        }
    }
}
