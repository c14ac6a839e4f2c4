/*
 * Classifies a schema by asking each rule in list order and taking the first kind that is not
 * null.
 */
using System.Collections.Generic;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// The first rule, in the order given, that applies decides the kind.
    /// </summary>
    internal class SchemaKindResolver : ISchemaKindResolver
    {
        private readonly List<ISchemaKindRule> _rules;

        public SchemaKindResolver(List<ISchemaKindRule> rules)
        {
            _rules = rules;
        }

        public SchemaKind DetermineSchemaKind(OpenApiSchema schema)
        {
            foreach (var rule in _rules)
            {
                var kind = rule.Classify(schema);
                if (kind != null)
                    return kind.Value;
            }
            // Reached when the list is empty or every rule returns null, so an unmatched schema
            // counts as Complex.
            return SchemaKind.Complex;
        }
    }
}
