/*
 * Turns the members of a union schema into entries of a caller-owned type argument list, paired
 * with a dictionary of template values keyed by placeholder names. AppendUnionMembers walks either
 * the union's member nodes or its reference nodes and runs each through a chain of lookups in the
 * conversion context: schema bindings by reference path, resolved bindings by node, and registered
 * primitive names. Each resolved member becomes a "$refN" or "$arrayN" placeholder whose value
 * lands in the dictionary, or else a bare type name with no dictionary entry. SetArrayTypeBuilder
 * must be called before any array member is written. An unregistered reference raises an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Bindings;
using App.Descriptors;
using Builders;
using CodeGen;
using Facades;
using SchemaGeneration;

namespace Converters
{
    /// <summary>
    /// Writes the member types of union types into type and template arguments.
    /// Resolves registered references, primitive types and inline arrays.
    /// </summary>
    internal class UnionTypeWriter : IGenerationSink
    {
        /// <summary>
        /// Lookup tables shared with the rest of the conversion; this class only reads from them.
        /// </summary>
        private ConversionContext conversionContext;
        private IDiagnostics namingConvention;
        /// <summary>
        /// Stays null until SetArrayTypeBuilder is called; only the array paths need it.
        /// </summary>
        private IGenerationContext generationContext;

        public UnionTypeWriter(ConversionContext conversionContext, IDiagnostics namingConvention)
        {
            this.conversionContext = conversionContext;
            this.namingConvention = namingConvention;
        }

        /// <summary>
        /// Set the builder to use for array generation (for arrays in circular-safe unions)
        /// </summary>
        public void SetArrayTypeBuilder(IGenerationContext generationContext)
        {
            // Replaces any earlier builder, so later array members use the latest one.
            this.generationContext = generationContext;
        }

        /// <summary>
        /// Add the members of a union schema to the type and template arguments.
        /// </summary>
        public void AppendUnionMembers(
            SchemaNode schema, List<string> typeArguments, Dictionary<string, object> templateArguments)
        {
            // Members win over References: references are read only when Members is null or empty.
            // Null members and references with an empty name add nothing, so the list can be
            // shorter than the union.
            if (schema.Union?.Members != null && schema.Union.Members.Any())
            {
                foreach (var member in schema.Union.Members)
                {
                    if (member != null)
                    {
                        AddUnionMember(member, typeArguments, templateArguments);
                    }
                }
            }
            else if (schema.Union?.References != null)
            {
                foreach (var reference in schema.Union.References)
                {
                    if (!string.IsNullOrEmpty(reference.GetName()))
                    {
                        AddReferenceMember(reference, typeArguments, templateArguments);
                    }
                }
            }
        }

        private void AddUnionMember(
            SchemaNode member, List<string> typeArguments, Dictionary<string, object> templateArguments)
        {
            // The order of checks matters: primitive kind is tested before any key lookup, so a
            // primitive never resolves through SchemaValues. Array kind counts only when Array is
            // set; otherwise the member falls through to the key lookups. For example, a primitive
            // named "integer" yields "$ref0" bound to int, and an unknown primitive name yields
            // object.
            if (member.Kind == SchemaKind.Primitive)
            {
                // This is a primitive type - map it properly
                AddReference(typeArguments, templateArguments, MapPrimitiveType(member.Name) ?? typeof(object));
            }
            else if (member.Kind == SchemaKind.Array && member.Array != null)
            {
                // Handle array type inline
                AddArrayMember(member, typeArguments, templateArguments);
            }
            else if (!string.IsNullOrEmpty(member.Key) && conversionContext.SchemaValues.ContainsKey(member.Key))
            {
                // This is a referenced type
                AddReference(typeArguments, templateArguments, conversionContext.SchemaValues[member.Key]);
            }
            else if (conversionContext.SchemaInfos.TryGetValue(member, out var resolution) && resolution.Binding != null)
            {
                // SchemaInfos is keyed by the node instance itself, so this finds only bindings
                // resolved earlier for this same node.
                AddReference(typeArguments, templateArguments, resolution.Binding);
            }
            else if (!string.IsNullOrEmpty(member.Name) || !string.IsNullOrEmpty(member.Key))
            {
                // Reached when no binding was found but a name or key exists, and the broader name
                // search is tried.
                AddNamedMember(member, typeArguments, templateArguments);
            }
            else
            {
                // Fallback for unknown types
                AddReference(typeArguments, templateArguments, typeof(object));
            }
        }

        private void AddArrayMember(
            SchemaNode member, List<string> typeArguments, Dictionary<string, object> templateArguments)
        {
            var itemSchema = member.Array.ItemSchema;
            if (itemSchema == null)
            {
                // An array with no item schema becomes an array of object.
                GetArrayFactory().GetArrayType(typeof(object), out var untypedItem);
                AddArrayItem(typeArguments, templateArguments, untypedItem);
                return;
            }

            BindingInfo itemBinding = null;
            // An exact key match wins even over the primitive check below, so a primitive item
            // with a registered key uses its binding.
            if (!string.IsNullOrEmpty(itemSchema.Key) && conversionContext.SchemaValues.ContainsKey(itemSchema.Key))
            {
                itemBinding = conversionContext.SchemaValues[itemSchema.Key];
            }
            else
            {
                if (itemSchema.Kind == SchemaKind.Primitive)
                {
                    var primitiveType = MapPrimitiveType(itemSchema.Name) ?? typeof(object);
                    GetArrayFactory().GetArrayType(primitiveType, out var primitiveItem);
                    AddArrayItem(typeArguments, templateArguments, primitiveItem);
                    return;
                }

                // With no key match, the item name is tried both as a full component path and on
                // its own.
                if (!string.IsNullOrEmpty(itemSchema.Name))
                {
                    // The full component path is tried before the bare name. Only the exact
                    // Name is tried, with no case variants.
                    foreach (var candidate in new[] { "#/components/schemas/" + itemSchema.Name, itemSchema.Name })
                    {
                        if (conversionContext.SchemaValues.ContainsKey(candidate))
                        {
                            itemBinding = conversionContext.SchemaValues[candidate];
                            break;
                        }
                    }
                }
            }

            // The item is chosen in order: found binding, nested array as object, unresolved name,
            // then object.
            ArrayItemReference arrayItem;
            if (itemBinding != null)
            {
                GetArrayFactory().GetArrayType(itemBinding, out arrayItem);
            }
            else if (itemSchema.Array != null && itemSchema.Array.ItemSchema != null)
            {
                // Nested arrays are generated as arrays of objects
                GetArrayFactory().GetArrayType(typeof(object), out arrayItem);
            }
            else if (!string.IsNullOrEmpty(itemSchema.Name) && itemSchema.Name != "InlineMemberArray" &&
                     itemSchema.Name.ToLowerInvariant() != "object")
            {
                // The name is passed on unresolved. The names "InlineMemberArray" and "object" (in
                // any case) skip this branch and become arrays of object.
                GetArrayFactory().GetArrayType(itemSchema.Name, out arrayItem);
            }
            else
            {
                GetArrayFactory().GetArrayType(typeof(object), out arrayItem);
            }

            AddArrayItem(typeArguments, templateArguments, arrayItem);
        }

        private void AddNamedMember(
            SchemaNode member, List<string> typeArguments, Dictionary<string, object> templateArguments)
        {
            // PrimitiveTypes is keyed by the member key, and Item1 is the registered type name. It
            // is added as is with no placeholder, so nothing goes into templateArguments.
            string registeredName = null;
            if (!string.IsNullOrEmpty(member.Key) && conversionContext.PrimitiveTypes.ContainsKey(member.Key))
            {
                registeredName = conversionContext.PrimitiveTypes[member.Key].Item1;
            }

            if (registeredName != null)
            {
                typeArguments.Add(registeredName);
                return;
            }

            // The converted name serves as the third lookup candidate below and is null when the
            // member has no name.
            var typeName = !string.IsNullOrEmpty(member.Name) ? namingConvention.ToTypeName(member.Name) : null;

            BindingInfo definition = null;
            if (!string.IsNullOrEmpty(member.Key) && conversionContext.SchemaValues.ContainsKey(member.Key))
            {
                definition = conversionContext.SchemaValues[member.Key];
            }

            // Try to find the type by reference path or name
            if (definition == null && !string.IsNullOrEmpty(member.Name))
            {
                // For a member named "pet" the keys tried are "#/components/schemas/pet", "pet"
                // and the converted type name. Empty candidates are dropped, and the first hit
                // wins.
                var candidates = new[] { "#/components/schemas/" + member.Name, member.Name, typeName }
                    .Where(c => !string.IsNullOrEmpty(c));
                foreach (var candidate in candidates)
                {
                    if (conversionContext.SchemaValues.ContainsKey(candidate))
                    {
                        definition = conversionContext.SchemaValues[candidate];
                        break;
                    }
                }
            }

            // Try other spellings of the name at the end of the reference paths
            if (definition == null && !string.IsNullOrEmpty(member.Name))
            {
                // Spellings tried, in this order: as given, lower case, kebab form and snake form.
                // Each is matched against the tail of every key.
                var variants = new[]
                {
                    member.Name,
                    member.Name.ToLowerInvariant(),
                    namingConvention.ToKebabCase(member.Name),
                    namingConvention.ToSnakeCase(member.Name)
                };
                foreach (var variant in variants)
                {
                    // FirstOrDefault takes the first key in the dictionary's enumeration order, so
                    // when several keys end with the same variant, that order decides which
                    // binding is used.
                    var key = conversionContext.SchemaValues.Keys.FirstOrDefault(k =>
                        k.EndsWith("/" + variant) ||
                        k.EndsWith("/schemas/" + variant) ||
                        k == "#/components/schemas/" + variant);
                    if (key != null)
                    {
                        definition = conversionContext.SchemaValues[key];
                        break;
                    }
                }
            }

            if (definition != null)
            {
                AddReference(typeArguments, templateArguments, definition);
                return;
            }

            // This match is case-sensitive. A member named "Object" misses it but is still caught
            // by the lower-case check further down.
            var isBuiltInType = member.Name == "File" || member.Name == "Blob" ||
                                member.Name == "ArrayBuffer" || member.Name == "FormData" ||
                                member.Name == "object";
            if (isBuiltInType)
            {
                if (member.Name?.ToLowerInvariant() == "object")
                {
                    AddReference(typeArguments, templateArguments, typeof(object));
                }
                else
                {
                    typeArguments.Add(member.Name);
                }
            }
            else if (member.Kind == SchemaKind.Union)
            {
                // Nested unions are referenced by their union type name
                var unionName = member.Name;
                // A nested union named "pet_or_owner" gives the PascalCase form of that name plus
                // "Union". Names already ending in "Union" are kept unchanged.
                if (!string.IsNullOrEmpty(unionName) && !unionName.EndsWith("Union"))
                {
                    unionName = namingConvention.ToPascalCase(unionName) + "Union";
                }
                typeArguments.Add(unionName);
            }
            else if (member.Name?.ToLowerInvariant() == "object")
            {
                AddReference(typeArguments, templateArguments, typeof(object));
            }
            else
            {
                // The last resort adds the raw name with no placeholder, so the caller gets no
                // template value for it.
                typeArguments.Add(member.Name);
            }
        }

        private void AddReferenceMember(
            ReferenceNode reference, List<string> typeArguments, Dictionary<string, object> templateArguments)
        {
            // The reference key is tried first. Only when it is missing is the default component
            // path built from the reference name tried.
            BindingInfo definition = null;
            if (!string.IsNullOrEmpty(reference.GetKey()) &&
                conversionContext.SchemaValues.ContainsKey(reference.GetKey()))
            {
                definition = conversionContext.SchemaValues[reference.GetKey()];
            }
            else if (conversionContext.SchemaValues.ContainsKey("#/components/schemas/" + reference.GetName()))
            {
                definition = conversionContext.SchemaValues["#/components/schemas/" + reference.GetName()];
            }

            if (definition != null)
            {
                AddReference(typeArguments, templateArguments, definition);
                return;
            }

            // Only the names "string", "number", "integer" and "boolean" map here, in any case.
            var primitiveType = MapPrimitiveType(reference.GetName());
            if (primitiveType != null)
            {
                AddReference(typeArguments, templateArguments, primitiveType);
            }
            else if (new[] { "File", "Blob", "ArrayBuffer", "FormData" }.Contains(reference.GetName()))
            {
                typeArguments.Add(reference.GetName());
            }
            else
            {
                // Arguments appended for earlier members of the same union stay in the caller's
                // list and dictionary when this throws.
                throw new InvalidOperationException(
                    $"Type '{reference.GetName()}' (Key: '{reference.GetKey()}') is not registered. This will cause missing imports. Ensure all types are properly registered before generating union types.");
            }
        }

        private IGenerationContext GetArrayFactory()
        {
            // Every path through AddArrayMember comes here, so an unset builder fails any union
            // that contains an array member.
            if (generationContext == null)
                throw new InvalidOperationException("Definition must be set to generate arrays in circular-safe union types");

            return generationContext;
        }

        private static void AddReference(
            List<string> typeArguments, Dictionary<string, object> templateArguments, object value)
        {
            // The index comes from the dictionary's count, which placeholders of both kinds share,
            // so indices never repeat. After "$ref0" and "$array1" the next is "$ref2". Bare names
            // add no entry and use up no index. A dictionary that arrives non-empty continues from
            // its current count.
            var referenceName = $"$ref{templateArguments.Count}";
            typeArguments.Add(referenceName);
            templateArguments[referenceName] = value;
        }

        private static void AddArrayItem(
            List<string> typeArguments, Dictionary<string, object> templateArguments, ArrayItemReference arrayItem)
        {
            var arrayName = $"$array{templateArguments.Count}";
            typeArguments.Add(arrayName);
            templateArguments[arrayName] = arrayItem;
        }

        private static Type MapPrimitiveType(string typeName)
        {
            // A null name goes through the null-conditional to the default case and returns null.
            // Matching ignores case, so "String" maps to string.
            switch (typeName?.ToLowerInvariant())
            {
                case "string":
                    return typeof(string);
                case "number":
                    // "number" maps to double as in TypeResolver, "integer" to int. Any other
                    // name returns null, and callers fall back to object or other lookups.
                    return typeof(double);
                case "integer":
                    return typeof(int);
                case "boolean":
                    return typeof(bool);
                default:
                    return null;
            }
        }
    }
}
