/*
 * Adds one string-keyed dictionary property to an annotation sink, choosing the value type from
 * the property's value schema. EmitProperty tries a fixed order of cases and stops at the first
 * that applies: model bindings from the conversion context, primitive and extension tables, format
 * mapping, arrays, nested dictionaries, primitives, then named types. Types are resolved by the
 * type resolver or loaded by name through the type loader. Array and nested dictionary types come
 * from the generation context before being wrapped.
 */
using System;
using System.Linq;
using App.Bindings;
using App.Descriptors;
using Builders;
using CodeGen;
using Facades;
using SchemaGeneration;

namespace Converters
{
    internal class PropertyEmitter : IPropertyEmitter
    {
        private readonly ConversionContext _context;
        private readonly TypeResolver _typeResolver;
        private readonly TypeLoader _typeLoader;
        private readonly IDiagnostics _diagnostics;
        private readonly ITypeWriter _typeWriter;
        private readonly IGenerationContext _generationContext;
        private readonly EmitOptions _emitOptions;

        public PropertyEmitter(
            ConversionContext context,
            TypeResolver typeResolver,
            TypeLoader typeLoader,
            IDiagnostics diagnostics,
            ITypeWriter typeWriter,
            IGenerationContext generationContext,
            EmitOptions emitOptions)
        {
            _context = context;
            _typeResolver = typeResolver;
            _typeLoader = typeLoader;
            _diagnostics = diagnostics;
            _typeWriter = typeWriter;
            _generationContext = generationContext;
            _emitOptions = emitOptions;
        }

        /// <summary>
        /// isRequired is passed through unchanged to whichever writer handles the case.
        /// </summary>
        public void EmitProperty(IAnnotationSink sink, string fieldName, string propertyName, PropertyDefinition property, bool isRequired)
        {
            SchemaNode valueSchema = property.ValueSchema;
            // Without a value schema, only a ValueType string can describe the values; an
            // unresolvable one falls back to object.
            if (valueSchema == null)
            {
                if (!string.IsNullOrEmpty(property.ValueType()))
                {
                    Type resolved = _typeResolver.Resolve(property.ValueType(), null);
                    AddDictionary(sink, fieldName, resolved ?? typeof(object), isRequired);
                    return;
                }
                // Neither source of value type information exists, so emission stops here with an
                // exception.
                throw new InvalidOperationException("Dictionary property '" + propertyName + "' has no value type information. This indicates incomplete type extraction from the OpenAPI schema.");
            }

            // Checked first so that a key registered as a model binding wins over the primitive
            // and extension tables below.
            if (!string.IsNullOrEmpty(valueSchema.Key) && _context.SchemaValues.ContainsKey(valueSchema.Key))
            {
                _typeWriter.WriteDictionary(sink, fieldName, typeof(string), _context.SchemaValues[valueSchema.Key], property.Description(), isRequired, null);
                return;
            }

            // Named and extended keys map through their tables to a type name (Item1), which the
            // loader turns into a type or leaves as a name.
            if (valueSchema.Kind == SchemaKind.Named && !string.IsNullOrEmpty(valueSchema.Key) && _context.PrimitiveTypes.ContainsKey(valueSchema.Key))
            {
                EmitLoadedType(sink, fieldName, property, isRequired, _typeLoader.Load(_context.PrimitiveTypes[valueSchema.Key].Item1));
                return;
            }

            if (valueSchema.Kind == SchemaKind.Extended && !string.IsNullOrEmpty(valueSchema.Key) && _context.ExtensionTypes.ContainsKey(valueSchema.Key))
            {
                EmitLoadedType(sink, fieldName, property, isRequired, _typeLoader.Load(_context.ExtensionTypes[valueSchema.Key].Item1));
                return;
            }

            // Extended schemas without a table entry are resolved from their name and descriptor
            // default unless format mapping is disabled; an unresolved type becomes object.
            if (valueSchema.Kind == SchemaKind.Extended && !_emitOptions.DisableFormatMapping && valueSchema.Descriptor != null)
            {
                Type type = _typeResolver.Resolve(valueSchema.Name, valueSchema.Descriptor.Default) ?? typeof(object);
                _typeWriter.WriteDictionary(sink, fieldName, typeof(string), type, property.Description(), isRequired, null);
                return;
            }

            // Array values become dictionaries of arrays; the item type is taken from a model
            // binding, a resolved primitive, or a loaded type name, with object when items are
            // missing or nothing loads.
            if (valueSchema.Kind == SchemaKind.Array)
            {
                ArrayItemReference arrayReference;
                SchemaNode items = valueSchema.Array?.ItemSchema;
                if (items == null)
                {
                    _generationContext.GetArrayType(typeof(object), out arrayReference);
                }
                else if (!string.IsNullOrEmpty(items.Key) && _context.SchemaValues.ContainsKey(items.Key))
                {
                    _generationContext.GetArrayType(_context.SchemaValues[items.Key], out arrayReference);
                }
                else if (items.Kind == SchemaKind.Primitive)
                {
                    _generationContext.GetArrayType(_typeResolver.ResolveType(items) ?? typeof(object), out arrayReference);
                }
                else
                {
                    // Reached only for items that are neither primitive nor model-bound, so
                    // GetArrayItemTypeName here yields a primitive-table name, the schema's
                    // ItemTypeName, or object.
                    object loaded = _typeLoader.Load(GetArrayItemTypeName(valueSchema));
                    if (loaded is Type itemType)
                    {
                        _generationContext.GetArrayType(itemType, out arrayReference);
                    }
                    else if (loaded is string itemTypeName)
                    {
                        _generationContext.GetArrayType(itemTypeName, out arrayReference);
                    }
                    else
                    {
                        _generationContext.GetArrayType(typeof(object), out arrayReference);
                    }
                }
                AddDictionary(sink, fieldName, arrayReference, isRequired);
                return;
            }

            // Nested maps become dictionaries of dictionaries, both keyed by string; inner values
            // are a resolved primitive or a model binding, and object otherwise, and a missing map
            // gives a plain object-valued dictionary.
            if (valueSchema.Kind == SchemaKind.Dictionary)
            {
                if (valueSchema.Map == null)
                {
                    AddDictionary(sink, fieldName, typeof(object), isRequired);
                    return;
                }

                SchemaNode inner = valueSchema.Map.ValueSchema;
                DictionaryItemReference innerReference;
                if (inner != null && inner.Kind == SchemaKind.Primitive)
                {
                    _generationContext.GetDictType(typeof(string), _typeResolver.ResolveType(inner) ?? typeof(object), out innerReference);
                }
                else if (inner != null && !string.IsNullOrEmpty(inner.Key) && _context.SchemaValues.ContainsKey(inner.Key))
                {
                    _generationContext.GetDictType(typeof(string), _context.SchemaValues[inner.Key], out innerReference);
                }
                else
                {
                    _generationContext.GetDictType(typeof(string), typeof(object), out innerReference);
                }
                AddDictionary(sink, fieldName, innerReference, isRequired);
                return;
            }

            if (valueSchema.Kind == SchemaKind.Primitive)
            {
                Type type = _typeResolver.ResolveType(valueSchema);
                // When the primitive does not resolve, no property is added for this field.
                if (type != null)
                {
                    _typeWriter.WriteDictionary(sink, fieldName, typeof(string), type, property.Description(), isRequired, null);
                }
                return;
            }

            if (valueSchema.Kind == SchemaKind.Named)
            {
                _diagnostics.ToTypeName(valueSchema.Name);
                // A key absent from the primitive table is matched by value instead: the first
                // entry whose type name equals the converted schema name is loaded.
                if (!_context.PrimitiveTypes.ContainsKey(valueSchema.Key))
                {
                    string className = _diagnostics.ToTypeName(valueSchema.Name);
                    var match = _context.PrimitiveTypes.FirstOrDefault(entry => entry.Value.Item1 == className);
                    if (!string.IsNullOrEmpty(match.Key))
                    {
                        EmitLoadedType(sink, fieldName, property, isRequired, _typeLoader.Load(match.Value.Item1));
                        return;
                    }
                }

                if (_context.PrimitiveTypes.ContainsKey(valueSchema.Key))
                {
                    EmitLoadedType(sink, fieldName, property, isRequired, _typeLoader.Load(_context.PrimitiveTypes[valueSchema.Key].Item1));
                    return;
                }

                // With no table match, the converted schema name itself is loaded.
                EmitLoadedType(sink, fieldName, property, isRequired, _typeLoader.Load(_diagnostics.ToTypeName(valueSchema.Name)));
                return;
            }

            // Complex values are not typed further and become object.
            if (valueSchema.Kind == SchemaKind.Complex)
            {
                AddDictionary(sink, fieldName, typeof(object), isRequired);
                return;
            }

            // Any other kind is loaded by its converted name, as for unmatched named schemas.
            EmitLoadedType(sink, fieldName, property, isRequired, _typeLoader.Load(_diagnostics.ToTypeName(valueSchema.Name)));
        }

        /// <summary>
        /// Writes the property from a loader result: a Type goes through the type writer with the
        /// description, a string becomes a dictionary by type name, and anything else, including
        /// null, becomes an object-valued dictionary.
        /// </summary>
        private void EmitLoadedType(IAnnotationSink sink, string fieldName, PropertyDefinition property, bool isRequired, object loaded)
        {
            if (loaded is Type type)
            {
                _typeWriter.WriteDictionary(sink, fieldName, typeof(string), type, property.Description(), isRequired, null);
                return;
            }

            if (loaded is string typeName)
            {
                AddDictionary(sink, fieldName, typeName, isRequired);
                return;
            }

            _typeWriter.WriteDictionary(sink, fieldName, typeof(string), typeof(object), property.Description(), isRequired, null);
        }

        /// <summary>
        /// The three AddDictionary overloads differ only in how the value type is given (runtime
        /// type, type name, or model binding); each asks the generation context for the
        /// string-keyed dictionary type and adds it to the sink with nulls for the remaining
        /// arguments.
        /// </summary>
        private void AddDictionary(IAnnotationSink sink, string fieldName, Type valueType, bool isRequired)
        {
            _generationContext.GetDictType(typeof(string), valueType, out DictionaryItemReference reference);
            sink.AddProperty(reference, fieldName, null, isRequired, null, null);
        }

        private void AddDictionary(IAnnotationSink sink, string fieldName, string valueTypeName, bool isRequired)
        {
            _generationContext.GetDictType(typeof(string), valueTypeName, out DictionaryItemReference reference);
            sink.AddProperty(reference, fieldName, null, isRequired, null, null);
        }

        private void AddDictionary(IAnnotationSink sink, string fieldName, BindingInfo valueBinding, bool isRequired)
        {
            _generationContext.GetDictType(typeof(string), valueBinding, out DictionaryItemReference reference);
            sink.AddProperty(reference, fieldName, null, isRequired, null, null);
        }

        /// <summary>
        /// Produces the item type name for an array schema: a primitive item's own name, the
        /// converted name of a model-bound item, a named item's primitive-table type name, then the
        /// declared ItemTypeName, with object when none applies.
        /// </summary>
        private string GetArrayItemTypeName(SchemaNode schema)
        {
            if (schema?.Array == null)
            {
                return "object";
            }

            if (schema.Array.ItemSchema != null)
            {
                SchemaNode items = schema.Array.ItemSchema;
                if (items.Kind == SchemaKind.Primitive)
                {
                    return items.Name;
                }
                if (!string.IsNullOrEmpty(items.Key) && _context.SchemaValues.ContainsKey(items.Key))
                {
                    return _diagnostics.ToTypeName(items.Name);
                }
                if (items.Kind == SchemaKind.Named && !string.IsNullOrEmpty(items.Key) && _context.PrimitiveTypes.ContainsKey(items.Key))
                {
                    return _context.PrimitiveTypes[items.Key].Item1;
                }
            }

            if (!string.IsNullOrEmpty(schema.Array.ItemTypeName))
            {
                return schema.Array.ItemTypeName;
            }

            return "object";
        }
    }
}
