/*
 * Converts a response whose type schema is a union into a list of union members and a display type
 * string. Members are handled in order: arrays and dictionaries become type strings through the
 * member converter. Other members are looked up by key in the context's primitive, extension and
 * schema-value tables, with a sanitized member name as the fallback. Hits in the primitive and
 * extension tables also add the declaring file and type name to the caller's sets, so the caller
 * learns which files and names the union depends on. The default type joins the distinct member
 * type names with " | ".
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using App.Descriptors;
using Builders;
using Facades;
using SchemaGeneration;

namespace Converters
{
    internal class UnionTypeConverter : IUnionConverter
    {
        private readonly ConversionContext _context;
        private readonly IUnionMemberConverter _memberConverter;
        private readonly IGenerationContext _generationContext;
        private readonly INameSanitizer _nameSanitizer;

        public UnionTypeConverter(ConversionContext context, IUnionMemberConverter memberConverter, IGenerationContext generationContext, INameSanitizer nameSanitizer)
        {
            _context = context;
            _memberConverter = memberConverter;
            _generationContext = generationContext;
            _nameSanitizer = nameSanitizer;
        }

        public ConversionResult? Convert(ResponseDescriptor node, HashSet<FileOutput> typeFiles, HashSet<string> typeNames, HashSet<string> extensionTypeNames)
        {
            if (node == null) return null;
            // Only union schemas with a member list are handled; anything else gives null.
            if (node.ExplicitSchema.TypeSchema?.Kind != SchemaKind.Union || node.ExplicitSchema.TypeSchema.Union?.Members == null) return null;
            List<UnionMember> memberConvert = new List<UnionMember>();
            foreach (var unionMember in node.ExplicitSchema.TypeSchema.Union.Members)
            {
                if (unionMember != null)
                {
                    // A member counts as a collection when its kind is array or dictionary, or
                    // when it carries array info whatever its kind. Collection members get only
                    // ConvertedType and no TypeName, so they add nothing to the default type
                    // string.
                    if (unionMember.Kind == SchemaKind.Array || unionMember.Kind == SchemaKind.Dictionary || unionMember.Array != null)
                    {
                        try
                        {
                            var convertedType = _memberConverter.ConvertToStringHierarchy(_generationContext, unionMember);
                            memberConvert.Add(new UnionMember { ConvertedType = convertedType });
                            continue;
                        }
                        catch (Exception ex)
                        {
                            // A conversion failure is rethrown with the member's name, kind and
                            // array-info flag, keeping the original as the inner exception, so one
                            // bad member stops the whole union.
                            throw new InvalidOperationException($"Failed to convert union member '{unionMember.Name}' (array/dictionary) to type string. " +
                                $"Kind: {unionMember.Kind}, Has ArrayInfo: {unionMember.Array != null}", ex);
                        }
                    }
                }

                BindingInfo? dotnetType = null;
                string? typeName = null;

                //check for an existing type/component
                if (!string.IsNullOrEmpty(unionMember.Key) && _context.PrimitiveTypes.TryGetValue(unionMember.Key, out var primitiveType))
                {
                    typeFiles!.Add(primitiveType.Item2);
                    typeName = primitiveType.Item1;
                    typeNames.Add(primitiveType.Item1);
                }
                else if (!string.IsNullOrEmpty(unionMember.Key) && _context.ExtensionTypes.TryGetValue(unionMember.Key, out var extensionType))
                {
                    typeFiles!.Add(extensionType.Item2);
                    typeName = extensionType.Item1;
                    extensionTypeNames!.Add(extensionType.Item1);
                }

                else if (!string.IsNullOrEmpty(unionMember.Key) && _context.SchemaValues.TryGetValue(unionMember.Key, out var value))
                {
                    dotnetType = value;
                    if (_context.SchemaDefinitions.TryGetValue(unionMember.Key, out var definition))
                    {
                        typeName = definition.Name;
                    }

                }

                // The name fallback runs only when no lookup gave a name or a binding. A
                // SchemaValues hit without a definition keeps a null name and is left out of the
                // default type string.
                if (string.IsNullOrEmpty(typeName) && dotnetType == null && !string.IsNullOrEmpty(unionMember.Name))
                {
                    typeName = unionMember.Name;
                    // A name containing "UnionMember" together with "Object" or "Array" is
                    // replaced by "unknown", which is then sanitized like any other name. For
                    // example, "FooUnionMemberObject" becomes "unknown", while "FooUnionMember" is
                    // sanitized as it stands.
                    if (typeName!.Contains("UnionMember"))
                    {
                        if (typeName!.Contains("Object") || typeName!.Contains("Array"))
                        {
                            typeName = "unknown";
                        }
                    }
                    typeName = _nameSanitizer.NodeModelName(typeName);
                }
                var item = new UnionMember
                {
                    DotNetType = dotnetType,
                    MemberType = null,
                    TypeName = typeName
                };
                memberConvert.Add(item);
            }

            // Generate union type name from the member type names
            var memberNames = memberConvert
                .Where(m => !string.IsNullOrWhiteSpace(m.TypeName))
                .Select(m => m.TypeName)
                .Distinct()
                .ToList();

            // For example, members named Cat, Dog and Cat give "Cat | Dog", because Distinct keeps
            // first-seen order. When no member has a name, the default type is "unknown".
            string defaultType = memberNames.Any() ? string.Join(" | ", memberNames) : "unknown";

            return new ConversionResult
            {
                UnionMembers = memberConvert,
                DefaultType = defaultType,
                MediaType = node.MediaType,
                IsConverted = true,
                Description = node.Description ?? string.Empty
            };
        }
    }
}
