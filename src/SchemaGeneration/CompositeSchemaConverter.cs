/*
 * Turns an allOf schema into an object node. Referenced members become base type names, and inline
 * members merge their properties and required names into the schema's own. The node is then
 * registered with its allOf composition.
 */
using System.Collections.Generic;
using System.Linq;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Registers allOf objects: referenced members become the bases the object extends, inline
    /// members add their properties, and the schema's own properties win over both.
    /// </summary>
    internal class CompositeSchemaConverter : SchemaTypeGeneratorBase
    {
        public CompositeSchemaConverter(TypeRegistry typeRegistry, ISchemaKindResolver schemaKindResolver, ITypeNameResolver typeNameResolver)
            : base(typeRegistry, schemaKindResolver, typeNameResolver)
        {
        }

        public override int GetPriority()
        {
            return 200;
        }

        public override bool CanRegister(string name, OpenApiSchema schema)
        {
            // A null AllOf makes the lifted comparison false, so such schemas are not taken.
            return schema.AllOf?.Count > 0;
        }

        public override void Register(string name, OpenApiSchema schema)
        {
            string className = ResolveSchemaReference(name, schema);
            var expandableFields = GetExpandableFields(schema);
            // The schema's own properties are built first, so TryAdd below only fills gaps; if two
            // inline members both define "id", the first member's version is kept.
            var properties = BuildEnhancedProperties(schema, className, expandableFields);
            var required = schema.Required?.ToList() ?? new List<string>();
            var bases = new List<string>();

            foreach (var member in schema.AllOf)
            {
                if (member.Reference != null)
                {
                    bases.Add(member.Reference.ReferenceV3 ?? schemaUtility.PrepareReferenceTypeName(member.Reference.Type, member.Reference.Id));
                    continue;
                }
                foreach (var property in BuildEnhancedProperties(member, className, expandableFields))
                    properties.TryAdd(property.Key, property.Value);
                // Names that are already required are skipped, so a name listed both by the schema
                // and by a member appears once.
                required.AddRange(member.Required?.Where(r => !required.Contains(r)) ?? Enumerable.Empty<string>());
            }

            // Composition is set even when every member is inline and bases is empty, so
            // IsFreeForm stays false for such a node even with no properties.
            var schemaNode = new SchemaNode
            {
                Name = className,
                Key = name,
                Kind = SchemaKind.Object,
                Object = BuildObjectDefinition(schema, properties, required),
                Composition = new UnionDetails { Kind = UnionKind.AllOf, MemberTypes = bases }
            };
            typeRegistry.Register(name, schemaNode, schema);
        }
    }
}
