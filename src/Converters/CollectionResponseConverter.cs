/*
 * Converts a response whose schema is named like "...CollectionResponse" into a generic collection
 * type applied to its item type. The context's component finder picks the generic component the
 * schema matches, and that component must be keyed on a "value" property. Its already resolved
 * type is then fetched from ResolvedReferences. Next the schema of the items in the "value" array
 * is found and resolved to a binding, and the generic type is written with that binding as its
 * single argument. Any step that fails returns null.
 */
#nullable enable
using System;
using System.Linq;
using App.Descriptors;
using Builders;
using Facades;
using SchemaGeneration;

namespace Converters
{
    internal class CollectionResponseConverter : IResponseConverter
    {
        private readonly ConversionContext _context;
        private readonly IMemberResolver _memberResolver;
        private readonly IGenerationContext _generationContext;

        public CollectionResponseConverter(ConversionContext context, IMemberResolver memberResolver, IGenerationContext generationContext)
        {
            _context = context;
            _memberResolver = memberResolver;
            _generationContext = generationContext;
        }

        public ConversionResult? Convert(ResponseDescriptor response)
        {
            // A null name also fails here, because the comparison is with true. An empty property
            // list is rejected at once; a null list passes this check but fails later at the
            // "value" property lookup.
            if (response == null || response.ExplicitSchema.TypeSchema?.Name?.EndsWith("CollectionResponse") != true || response.ExplicitSchema.TypeSchema.Object?.Properties?.Count == 0)
            {
                return null;
            }

            var schema = response.ExplicitSchema.TypeSchema;
            var component = _context.ComponentFinder.FindComponent(schema, _context.GenericComponents);
            if (component == null || component.PropertyName != "value")
            {
                return null;
            }

            string reference = "#/components/schemas/" + component.ComponentName;
            if (!_context.ResolvedReferences.TryGetValue(reference, out var collectionType))
            {
                return null;
            }

            // Through ?. the result is a nullable pair, so HasValue is false when the property
            // list is null. A list without a "value" key gives a default pair whose null Value
            // fails the IsArray test.
            var valueProperty = schema.Object?.Properties?.FirstOrDefault(p => p.Key == "value");
            if (!valueProperty.HasValue || valueProperty.Value.Value?.IsArray() != true)
            {
                return null;
            }

            var property = valueProperty.Value.Value;
            SchemaNode? itemSchema = null;
            // An inline item schema wins. Otherwise the item type name is matched against the
            // context schemas, either as the full "#/components/schemas/Name" reference or as the
            // bare name, and the first match is taken.
            if (property.ItemSchema != null)
            {
                itemSchema = property.ItemSchema;
            }
            else if (!string.IsNullOrEmpty(property.ArrayItemType()))
            {
                string itemReference = "#/components/schemas/" + property.ArrayItemType();
                foreach (var candidate in _context.Schemas)
                {
                    if (candidate.Key == itemReference || candidate.Name == property.ArrayItemType())
                    {
                        itemSchema = candidate;
                        break;
                    }
                }
            }

            if (itemSchema == null)
            {
                return null;
            }

            var resolution = _memberResolver.Resolve(itemSchema);
            if (resolution?.Binding == null)
            {
                return null;
            }

            // The resolved generic collection type gets exactly one type argument, the item
            // binding. The result carries the written binding and leaves DefaultType and ClrType
            // null.
            _generationContext.Write(collectionType, new BindingInfo[] { resolution.Binding }, out var resolved);

            return new ConversionResult
            {
                MediaType = response.MediaType,
                IsConverted = true,
                Description = response.Description ?? string.Empty,
                DefaultType = null,
                Binding = resolved,
                ClrType = null
            };
        }
    }
}
