using System.Collections.Generic;
using System.Linq;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Hands each object schema to the first converter, by descending priority, that takes it.
    /// Schemas with oneOf or anyOf and schemas of other kinds are left alone.
    /// </summary>
    internal class SchemaConverterDispatcher : ISchemaVisitor
    {
        private readonly ISchemaKindResolver _schemaKindResolver;
        private readonly List<GeneratorBase> _converters;

        public SchemaConverterDispatcher(ISchemaKindResolver schemaKindResolver, List<GeneratorBase> converters)
        {
            _schemaKindResolver = schemaKindResolver;
            _converters = converters.OrderByDescending(c => c.GetPriority()).ToList();
        }

        public void Visit(string schemaPath, OpenApiSchema schema)
        {
            if (schema.OneOf?.Count > 0 || schema.AnyOf?.Count > 0)
                return;
            if (_schemaKindResolver.DetermineSchemaKind(schema) != SchemaKind.Object)
                return;

            var converter = _converters.FirstOrDefault(c => c.CanRegister(schemaPath, schema));
            converter?.Register(schemaPath, schema);
        }
    }
}
