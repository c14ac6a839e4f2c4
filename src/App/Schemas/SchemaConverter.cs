/*
 * Turns OpenAPI schemas without allOf composition into object nodes in the shared type registry.
 * Register resolves the class name, builds the properties with their expandable fields and
 * collects the required names.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.OpenApi.Models;
using Facades;
using SchemaGeneration;

namespace App.Schemas
{
    internal class SchemaConverter : SchemaTypeGeneratorBase
    {
        public override int GetPriority()
        {
            return 100;
        }

        public SchemaConverter(TypeRegistry typeRegistry, ISchemaKindResolver schemaKindResolver, ITypeNameResolver typeNameResolver)
            : base(typeRegistry, schemaKindResolver, typeNameResolver)
        {
        }

        public override bool CanRegister(string name, OpenApiSchema schema)
        {
            // A null AllOf makes this comparison false, so a schema without allOf is accepted,
            // just like one with an empty list.
            if (schema.AllOf?.Count > 0)
            {
                return false;
            }
            return true;
        }

        public override void Register(string name, OpenApiSchema schema)
        {
            // The class name is resolved before the properties are built, because BuildEnhancedProperties
            // receives it.
            string className = ResolveSchemaReference(name, schema);
            var expandableFields = GetExpandableFields(schema);

            var objectDefinition = BuildObjectDefinition(schema,
                BuildEnhancedProperties(schema, className, expandableFields),
                schema.Required?.ToList() ?? new List<string>());

            var schemaNode = new SchemaNode()
            {
                Name = className,
                Key = name,
                Kind = SchemaKind.Object,
                Object = objectDefinition
            };

            // The key is the original schema name, while the node's Name is the resolved class
            // name, so the two can differ.
            typeRegistry.Register(name, schemaNode, schema);
        }
    }
}
