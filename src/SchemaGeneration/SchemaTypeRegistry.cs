using System.Collections.Generic;
using Converters;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Holds the nodes by key and the schema objects they came from, and links the type names the
    /// nodes store to the nodes they name.
    /// </summary>
    internal class SchemaTypeRegistry : TypeRegistry
    {
        private readonly Dictionary<string, SchemaNode> _nodes = new();
        private readonly Dictionary<OpenApiSchema, string> _keysBySchema = new(ReferenceEqualityComparer.Instance);

        public override void Register(string key, SchemaNode node, OpenApiSchema? schema = null)
        {
            _nodes[key] = node;
            // The first key of a schema object stays its key, so a component keeps its component
            // path when the same object is met again inline.
            if (schema != null)
                _keysBySchema.TryAdd(schema, key);
        }

        public override SchemaNode Get(string key)
        {
            if (_nodes.TryGetValue(key, out var node))
                return node;
            throw new KeyNotFoundException($"No type is registered under '{key}'.");
        }

        public override Dictionary<string, SchemaNode> GetAll()
        {
            return _nodes;
        }

        public override string? FindKey(OpenApiSchema schema)
        {
            return _keysBySchema.TryGetValue(schema, out var key) ? key : null;
        }

        public override void LinkNodes()
        {
            foreach (var node in _nodes.Values)
            {
                foreach (var property in node.Object?.Properties.Values ?? (IEnumerable<PropertyDefinition>)new List<PropertyDefinition>())
                    Link(property);
                if (node.Array != null)
                    node.Array.ItemSchema = Resolve(node.Array.ItemTypeName);
                if (node.Kind == SchemaKind.Dictionary)
                    node.Map = new DictionaryDetails { ValueSchema = Resolve(node.Object?.AdditionalPropertiesType) };
                LinkMembers(node.Union);
                LinkMembers(node.Composition);
                if (node.EnumDetails != null)
                    node.EnumDetails.BaseClass = Resolve(BaseTypeOf(node.EnumDetails.Kind));
            }
        }

        public override void Link(PropertyDefinition property)
        {
            property.TypeSchema = Resolve(property.TypeName());
            property.ItemSchema = Resolve(property.ArrayItemType());
            property.ValueSchema = Resolve(property.ValueType());
        }

        private void LinkMembers(UnionDetails? body)
        {
            if (body == null)
                return;
            body.Members = new List<SchemaNode>();
            body.References = new List<ReferenceNode>();
            foreach (var memberType in body.MemberTypes)
            {
                var member = Resolve(memberType);
                if (member != null)
                    body.Members.Add(member);
                body.References.Add(new ReferenceNode(memberType, member));
            }
        }

        /// <summary>
        /// A registry key names its node; "any" is the built-in "object"; an unknown name (a
        /// broken reference, say) links to nothing.
        /// </summary>
        private SchemaNode? Resolve(string? typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return null;
            return _nodes.TryGetValue(typeName == "any" ? "object" : typeName, out var node) ? node : null;
        }

        private static string BaseTypeOf(EnumKind kind)
        {
            switch (kind)
            {
                case EnumKind.String: return "string";
                case EnumKind.Number: return "number";
                case EnumKind.Boolean: return "boolean";
                default: return "object";
            }
        }
    }
}
