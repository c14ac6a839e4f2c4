using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// A schema passing through SchemaProcessor's handlers, the node they build for it, and
    /// whether one of them has registered it.
    /// </summary>
    internal class SchemaContext
    {
        private readonly string _schemaPath;
        private readonly OpenApiSchema _schema;
        private readonly SchemaNode _schemaType;
        private bool _emitted;

        public SchemaContext(string schemaPath, OpenApiSchema schema)
        {
            _schemaPath = schemaPath;
            _schema = schema;
            _schemaType = new SchemaNode { Key = schemaPath, Name = NameFormatter.ExtractTypeNameFromReference(schemaPath) };
        }

        public string GetSchemaPath() => _schemaPath;

        public OpenApiSchema GetSchema() => _schema;

        public SchemaNode GetSchemaType() => _schemaType;

        public bool HasEmittedSchema() => _emitted;

        public void SetSchemaWasEmited(bool value) => _emitted = value;
    }
}
