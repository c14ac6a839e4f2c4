/*
 * Turns array and dictionary schema nodes into generated collection types for a response. Convert
 * sends an array of dictionaries to ConvertArrayOfDictionaries, sends a dictionary to
 * ConvertDictionary, and returns null for anything else. Each path builds the type from the inside
 * out by chaining GetArrayType and GetDictType with string keys. It then wraps the outermost type
 * in a template and packages it with CreateResult. Item types come either from
 * ConversionContext.SchemaValues by schema key or from the member resolver for primitives, and a
 * null result means no supported shape matched.
 */
#nullable enable
using System;
using System.Collections.Generic;
using App.Descriptors;
using Builders;
using Facades;
using SchemaGeneration;

namespace Converters
{
    internal class ArrayDictionaryConverter : IArrayDictionaryConverter
    {
        private readonly ConversionContext _context;
        private readonly IGenerationContext _generationContext;
        private readonly IMemberResolver _memberResolver;

        public ArrayDictionaryConverter(ConversionContext context, IGenerationContext generationContext, IMemberResolver memberResolver)
        {
            _context = context;
            _generationContext = generationContext;
            _memberResolver = memberResolver;
        }

        public ConversionResult? Convert(SchemaNode node, ResponseDescriptor response)
        {
            // An array whose items are not dictionaries falls through to the dictionary test
            // below, which an array node cannot pass, so the result is null.
            if (node.Kind == SchemaKind.Array)
            {
                if (node.Array?.ItemSchema?.Kind == SchemaKind.Dictionary && node.Array.ItemSchema.Map != null)
                {
                    return ConvertArrayOfDictionaries(node, response);
                }
            }

            if (node.Kind == SchemaKind.Dictionary && node.Map != null)
            {
                return ConvertDictionary(node, response);
            }

            return null;
        }

        private ConversionResult? ConvertArrayOfDictionaries(SchemaNode node, ResponseDescriptor response)
        {
            // Handles an array of dictionaries whose values are arrays. The items of those inner
            // arrays must be either a schema known by key or a dictionary themselves.
            var valueSchema = node.Array.ItemSchema.Map.ValueSchema;
            if (valueSchema != null && (valueSchema.Kind == SchemaKind.Array || (valueSchema.Kind == SchemaKind.Array && valueSchema.Array != null)))
            {
                var itemSchema = valueSchema.Array?.ItemSchema;
                // For a known item binding T, the type is built inside out: an array of T, then a
                // string-keyed dictionary of those arrays, then an array of those dictionaries.
                // That outer array is emitted under the "$array" template name.
                if (itemSchema != null && !string.IsNullOrEmpty(itemSchema.Key) && _context.SchemaValues.ContainsKey(itemSchema.Key))
                {
                    var arrayInfo = _context.SchemaValues[itemSchema.Key];
                    _generationContext.GetArrayType(arrayInfo, out var innerArray);
                    _generationContext.GetDictType(typeof(string), innerArray, out var dictionary);
                    _generationContext.GetArrayType(dictionary, out var items);
                    _generationContext.CreateTemplate(builder => builder.AddTemplate("$array", writer => writer.AddReference("$array", items)), out var value);
                    return CreateResult(value, response);
                }

                // When the items are themselves dictionaries, the whole outer shape is rebuilt one
                // level deeper in ConvertNestedDictionary; nothing built in this call is reused.
                if (itemSchema != null && itemSchema.Kind == SchemaKind.Dictionary && itemSchema.Map != null)
                {
                    return ConvertNestedDictionary(itemSchema, response);
                }
            }

            return null;
        }

        private ConversionResult? ConvertNestedDictionary(SchemaNode node, ResponseDescriptor response)
        {
            // Here node is the inner dictionary of an array of dictionaries of arrays, and only a
            // primitive leaf is supported.
            var valueSchema = node.Map.ValueSchema;
            if (valueSchema != null && (valueSchema.Kind == SchemaKind.Array || (valueSchema.Kind == SchemaKind.Array && valueSchema.Array != null)))
            {
                var itemSchema = valueSchema.Array?.ItemSchema;
                if (itemSchema != null && itemSchema.Kind == SchemaKind.Primitive)
                {
                    Type arrayInfo = _memberResolver.ResolveType(itemSchema);
                    if (arrayInfo != null)
                    {
                        // Five levels are built inside out for a primitive P: an array of P, a
                        // string map of those, an array of those maps, a string map of those
                        // arrays, and finally the outer array that is returned. This matches the
                        // full shape array, dictionary, array, dictionary, array, P.
                        _generationContext.GetArrayType(arrayInfo, out var innerArray);
                        _generationContext.GetDictType(typeof(string), innerArray, out var innerDictionary);
                        _generationContext.GetArrayType(innerDictionary, out var middleArray);
                        _generationContext.GetDictType(typeof(string), middleArray, out var outerDictionary);
                        _generationContext.GetArrayType(outerDictionary, out var items);
                        _generationContext.CreateTemplate(builder => builder.AddTemplate("$array", writer => writer.AddReference("$array", items)), out var value);
                        return CreateResult(value, response);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Value shapes are tried in a fixed order and the first match wins: array values with a
        /// known item key, then a value schema found by key, then by name, then a primitive value.
        /// </summary>
        private ConversionResult? ConvertDictionary(SchemaNode node, ResponseDescriptor response)
        {
            var valueSchema = node.Map.ValueSchema;
            if (valueSchema != null && (valueSchema.Kind == SchemaKind.Array || (valueSchema.Kind == SchemaKind.Array && valueSchema.Array != null)))
            {
                var itemSchema = valueSchema.Array?.ItemSchema;
                // Once the values are known to be arrays, a missing or unknown item key returns
                // null at once; the key, name and primitive branches below are never tried for
                // array values.
                if (itemSchema == null || string.IsNullOrEmpty(itemSchema.Key) || !_context.SchemaValues.ContainsKey(itemSchema.Key))
                {
                    return null;
                }

                var arrayInfo = _context.SchemaValues[itemSchema.Key];
                _generationContext.GetArrayType(arrayInfo, out var array);
                _generationContext.GetDictType(typeof(string), array, out var dictionary);
                // The result is a string-keyed dictionary whose values are arrays of the item
                // binding, emitted under the "$dict" template name.
                _generationContext.CreateTemplate(builder => builder.AddTemplate("$dict", writer => writer.AddReference("$dict", dictionary)), out var value);
                return CreateResult(value, response);
            }

            if (valueSchema != null && !string.IsNullOrEmpty(valueSchema.Key) && _context.SchemaValues.ContainsKey(valueSchema.Key))
            {
                var valueType = _context.SchemaValues[valueSchema.Key];
                _generationContext.GetDictType(typeof(string), valueType, out var dictionary);
                _generationContext.CreateTemplate(builder => builder.AddTemplate("$dict", writer => writer.AddReference("$dict", dictionary)), out var value);
                return CreateResult(value, response);
            }

            // When the name matches neither key, a primitive value is tried next.
            if (valueSchema != null && !string.IsNullOrEmpty(valueSchema.Name))
            {
                // The full component reference is looked up first, then the bare name. For
                // example, name Pet tries "#/components/schemas/Pet" and then "Pet", stopping at
                // the first one found.
                foreach (string key in new[] { "#/components/schemas/" + valueSchema.Name, valueSchema.Name })
                {
                    if (_context.SchemaValues.ContainsKey(key))
                    {
                        var valueType = _context.SchemaValues[key];
                        _generationContext.GetDictType(typeof(string), valueType, out var dictionary);
                        _generationContext.CreateTemplate(builder => builder.AddTemplate("$dict", writer => writer.AddReference("$dict", dictionary)), out var value);
                        return CreateResult(value, response);
                    }
                }
            }
            // As a last resort the member resolver supplies a primitive value type; if it gives a
            // null type, the method returns null.
            if (valueSchema != null && valueSchema.Kind == SchemaKind.Primitive)
            {
                Type valueType = _memberResolver.ResolveType(valueSchema);
                if (valueType != null)
                {
                    _generationContext.GetDictType(typeof(string), valueType, out var dictionary);
                    _generationContext.CreateTemplate(builder => builder.AddTemplate("$dict", writer => writer.AddReference("$dict", dictionary)), out var value);
                    return CreateResult(value, response);
                }
            }

            return null;
        }

        /// <summary>
        /// Every successful path ends here. A null response description becomes an empty string, so
        /// the result's Description is never null, and MediaType is copied unchanged.
        /// </summary>
        private static ConversionResult CreateResult(ConvertedValue value, ResponseDescriptor response)
        {
            return new ConversionResult
            {
                Value = value,
                MediaType = response.MediaType,
                IsConverted = true,
                Description = response.Description ?? string.Empty
            };
        }
    }
}
