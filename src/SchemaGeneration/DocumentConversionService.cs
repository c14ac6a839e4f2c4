/*
 * Converts a parsed OpenAPI document into an ApiModel in four fixed steps: registering schemas
 * into the TypeRegistry, preprocessing the document, extracting operation contexts, and collecting
 * the schemas those operations reach. The registry held here is what the collector reads in the
 * last step.
 */
using App.Setup;
using CodeGen;
using Facades;
using Microsoft.OpenApi.Models;
using System;
using System.Collections.Generic;

namespace SchemaGeneration
{
    internal class DocumentConversionService : ApiModelMapper
    {

        private readonly IDocumentProcessingPipeline _documentProcessingPipeline;
        private readonly TypeRegistry _typeRegistry;
        private readonly IDocumentPreprocessor _documentPreprocessor;
        private readonly OperationContextExtractor _operationContextExtractor;
        private readonly IReachableSchemaCollector _reachableSchemaCollector;
        public DocumentConversionService(IDocumentProcessingPipeline documentProcessingPipeline,
            TypeRegistry typeRegistry, IDocumentPreprocessor documentPreprocessor,
            OperationContextExtractor operationContextExtractor, IReachableSchemaCollector reachableSchemaCollector)
        {
            _documentProcessingPipeline = documentProcessingPipeline;
            _typeRegistry = typeRegistry;
            _documentPreprocessor = documentPreprocessor;
            _operationContextExtractor = operationContextExtractor;
            _reachableSchemaCollector = reachableSchemaCollector;
        }

        public ApiModel Convert(OpenApiDocument document)
        {
            // Registration has to run before Collect reads _typeRegistry; collecting earlier would
            // see only what was registered so far.
            _documentProcessingPipeline.Run(document);
            _documentPreprocessor.Process(document);
            // The extracted operations become the seeds and filter targets for the reachability
            // walk in Collect.
            List<OperationContext> operations = _operationContextExtractor.Extract(document);
            return _reachableSchemaCollector.Collect(_typeRegistry, operations);
        }
    }
}
