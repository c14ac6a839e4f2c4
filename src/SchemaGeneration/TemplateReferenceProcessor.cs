/*
 * Acts as an IGenerationContext that accepts every operation and its children. It hands reference
 * registration for each operation to the injected ITemplateReferenceService. When children are
 * processed, it adds up to three optional FileOutput targets to the deferred writer, skipping the
 * null ones.
 */
using System;
using App.Setup;
using Builders;

namespace SchemaGeneration
{
    internal class TemplateReferenceProcessor : IGenerationContext
    {
        private readonly ITemplateReferenceService _templateReferenceService;
        private readonly FileOutput? _primaryOutput;
        private readonly FileOutput? _secondaryOutput;
        private readonly FileOutput? _tertiaryOutput;

        public TemplateReferenceProcessor(
            ITemplateReferenceService templateReferenceService,
            FileOutput? primaryOutput = null,
            FileOutput? secondaryOutput = null,
            FileOutput? tertiaryOutput = null)
        {
            _templateReferenceService = templateReferenceService ?? throw new ArgumentNullException(nameof(templateReferenceService));
            _primaryOutput = primaryOutput;
            _secondaryOutput = secondaryOutput;
            _tertiaryOutput = tertiaryOutput;
        }

        public void ProcessOperation(ApiOperation operation, ITemplateParameters writer)
        {
            _templateReferenceService.RegisterOperationReferences(operation, writer);
        }

        public bool CanVisitOperation(ApiOperation operation)
        {
            // No operation is filtered out here.
            return true;
        }

        public bool CanVisitChildren(ApiOperation operation)
        {
            return true;
        }

        /// <summary>
        /// The outputs depend neither on the operation nor on T. Each call adds every non-null
        /// output again, in primary, secondary, tertiary order.
        /// </summary>
        public void ProcessChildren<T>(ApiOperation operation, IDeferredWriter<T> writer)
        {
            if (_primaryOutput != null)
            {
                writer.AddOutput(_primaryOutput);
            }
            if (_secondaryOutput != null)
            {
                writer.AddOutput(_secondaryOutput);
            }
            if (_tertiaryOutput != null)
            {
                writer.AddOutput(_tertiaryOutput);
            }
        }
    }
}
