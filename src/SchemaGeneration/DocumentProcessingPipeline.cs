/*
 * Fills the type registry from one document by calling each registrar in a fixed order. Built-in
 * primitive, object and dictionary types come first. Then come component schemas and path,
 * callback, parameter, header and response schemas, followed by inline callback operation schemas,
 * document tags, and finally webhook enums. Each collaborator receives the whole document and does
 * its own traversal; the pipeline keeps no state beyond these references.
 */
using System;
using App.Setup;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal class DocumentProcessingPipeline : IDocumentProcessingPipeline
    {
        private readonly IPrimitiveTypeRegistrar _primitiveTypeRegistrar;
        private readonly IComponentSchemaRegistrar _componentSchemaRegistrar;
        private readonly IPathSchemaRegistrar _pathSchemaRegistrar;
        private readonly ICallbackSchemaRegistrar _callbackSchemaRegistrar;
        private readonly IParameterSchemaRegistrar _parameterSchemaRegistrar;
        private readonly IHeaderSchemaRegistrar _headerSchemaRegistrar;
        private readonly IResponseSchemaRegistrar _responseSchemaRegistrar;
        private readonly ISchemaReferenceWalker _schemaReferenceWalker;
        private readonly IDocumentTagRegistrar _documentTagRegistrar;
        private readonly IEnumSchemaRegistrar _enumSchemaRegistrar;

        public DocumentProcessingPipeline(
            IPrimitiveTypeRegistrar primitiveTypeRegistrar,
            IComponentSchemaRegistrar componentSchemaRegistrar,
            IPathSchemaRegistrar pathSchemaRegistrar,
            ICallbackSchemaRegistrar callbackSchemaRegistrar,
            IParameterSchemaRegistrar parameterSchemaRegistrar,
            IHeaderSchemaRegistrar headerSchemaRegistrar,
            IResponseSchemaRegistrar responseSchemaRegistrar,
            ISchemaReferenceWalker schemaReferenceWalker,
            IDocumentTagRegistrar documentTagRegistrar,
            IEnumSchemaRegistrar enumSchemaRegistrar)
        {
            _primitiveTypeRegistrar = primitiveTypeRegistrar;
            _componentSchemaRegistrar = componentSchemaRegistrar;
            _pathSchemaRegistrar = pathSchemaRegistrar;
            _callbackSchemaRegistrar = callbackSchemaRegistrar;
            _parameterSchemaRegistrar = parameterSchemaRegistrar;
            _headerSchemaRegistrar = headerSchemaRegistrar;
            _responseSchemaRegistrar = responseSchemaRegistrar;
            _schemaReferenceWalker = schemaReferenceWalker;
            _documentTagRegistrar = documentTagRegistrar;
            _enumSchemaRegistrar = enumSchemaRegistrar;
        }

        public void Run(OpenApiDocument document)
        {
            // A null document is rejected before any registrar runs, so nothing is registered for
            // it.
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            // Built-in types go first so their keys exist before any schema registration. The
            // primitive registrar skips keys already present, so a second Run does not register
            // them twice.
            _primitiveTypeRegistrar.RegisterAll();
            _componentSchemaRegistrar.Register(document);
            _pathSchemaRegistrar.Register(document);
            _callbackSchemaRegistrar.Register(document);
            _parameterSchemaRegistrar.Register(document);
            _headerSchemaRegistrar.Register(document);
            _responseSchemaRegistrar.Register(document);
            // The walker registers inline schemas found inside callback operations, after the
            // component and path registrars have already run.
            _schemaReferenceWalker.Walk(document);
            _documentTagRegistrar.Register(document);
            // Webhook enums are collected last, once every other registrar has processed the
            // document.
            _enumSchemaRegistrar.CollectWebhooks(document);
        }
    }
}
