/*
 * Builds a union SchemaNode from the members of a schema's oneOf or anyOf list and registers it in
 * the type registry under the given union name, together with the source schema. Member names are
 * computed one per member, in list order.
 */
using System.Collections.Generic;
using System.Linq;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Registers the oneOf/anyOf members of a schema as a union node. Referenced members are named
    /// by their reference, typed members by their built-in type, and other inline members are of
    /// any type ("object").
    /// </summary>
    internal class ItemUnionRegistrar : IItemUnionRegistrar
    {
        /// <summary>
        /// Shared registry; each call to Register adds one node to it.
        /// </summary>
        private readonly TypeRegistry _typeRegistry;
        private readonly ITypeNameResolver _typeNameResolver;

        public ItemUnionRegistrar(TypeRegistry typeRegistry, ITypeNameResolver typeNameResolver)
        {
            _typeRegistry = typeRegistry;
            _typeNameResolver = typeNameResolver;
        }

        /// <summary>
        /// The name is both the registry key and the source of the node's display name.
        /// </summary>
        public void Register(string unionName, OpenApiSchema items)
        {
            // When both lists have members, oneOf wins and anyOf is ignored entirely.
            bool isOneOf = items.OneOf?.Count > 0;
            // With neither list filled, the union gets no members. An empty oneOf with a null
            // anyOf yields an AnyOf union with no members.
            IEnumerable<OpenApiSchema> members = (isOneOf ? items.OneOf : items.AnyOf) ?? new List<OpenApiSchema>();

            var union = new UnionDetails
            {
                Kind = isOneOf ? UnionKind.OneOf : UnionKind.AnyOf,
                MemberTypes = members.Select(MemberTypeName).ToList(),
                Nullable = items.Nullable,
                Description = items.Description
            };
            // A name of "#/components/schemas/PetOrTag" gives the node Name "PetOrTag", while a
            // bare name such as "PetOrTag" stays as it is.
            var node = new SchemaNode
            {
                Key = unionName,
                Name = NameFormatter.ExtractTypeNameFromReference(unionName),
                Kind = SchemaKind.Union,
                Union = union
            };
            _typeRegistry.Register(unionName, node, items);
        }

        private string MemberTypeName(OpenApiSchema member)
        {
            // A reference whose ReferenceV3 is null is named from its type and id instead.
            if (member.Reference != null)
                return member.Reference.ReferenceV3 ?? _typeNameResolver.PrepareReferenceTypeName(member.Reference.Type, member.Reference.Id);
            // The member's own type and format decide the name through MapPrimitiveType.
            return _typeNameResolver.MapPrimitiveType(member.Type, member.Format);
        }
    }
}
