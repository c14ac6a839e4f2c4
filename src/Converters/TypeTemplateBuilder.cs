/*
 * Maps a schema node to a template placeholder plus a callback that binds it: "$type" for
 * primitives and named schemas, "$arrayType" for arrays, "$dictType" for dictionaries. Array and
 * dictionary resolution recurse into each other for nested element or value schemas. They read an
 * inner result back by running its callback against a private TemplateParameters and taking the
 * single value it bound. Named schemas are looked up in the conversion context's SchemaValues, and
 * container types come from the conversion context or the generation context.
 */
using App.Descriptors;
using Builders;
using CodeGen;
using Facades;
using SchemaGeneration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Converters
{
    /// <summary>
    /// 类型模板构建器
    /// </summary>
    internal class TypeTemplateBuilder : ITypeAdapter
    {
        private readonly ConversionContext _registry;
        private readonly TypeResolver _typeResolver;

        public TypeTemplateBuilder(ConversionContext registry, TypeResolver typeResolver)
        {
            _registry = registry;
            _typeResolver = typeResolver;
        }

        /// <summary>
        /// Checks run in the order array, dictionary, primitive, named reference. A node marked
        /// Array or Dictionary without details skips to the later checks. A primitive the resolver
        /// cannot map is still tried by its Key before null is returned, with the callback left
        /// null.
        /// </summary>
        public string ResolveTypeFor(IGenerationContext context, SchemaNode schema, out Action<ITemplateParameters> templateConfig)
        {
            templateConfig = null;
            if (schema == null) return null;

            // 处理数组类型
            if (schema.Kind == SchemaKind.Array && schema.Array != null)
            {
                return ResolveSchemaForArray(context, schema.Array, out templateConfig);
            }

            // 处理字典类型
            if (schema.Kind == SchemaKind.Dictionary && schema.Map != null)
            {
                return ResolveDictionary(context, schema.Map, out templateConfig);
            }

            // 基本类型
            if (schema.Kind == SchemaKind.Primitive)
            {
                var type = _typeResolver.ResolveType(schema);
                if (type != null)
                {
                    // The CLR type is bound to the placeholder, e.g. Int32 is written as Integer.
                    templateConfig = t => t.AddType("$type", type);
                    return "$type";
                }
            }

            // 引用类型
            if (!string.IsNullOrEmpty(schema.Key) && _registry.SchemaValues.ContainsKey(schema.Key))
            {
                var reference = _registry.SchemaValues[schema.Key];
                templateConfig = t => t.AddReference("$type", reference);
                return "$type";
            }

            return null;
        }

        /// <summary>
        /// Returns null when there is no item schema or no branch fits. Otherwise the callback
        /// binds "$arrayType" to an array type built from the element.
        /// </summary>
        private string ResolveSchemaForArray(IGenerationContext context, ArrayDetails arrayDetails, out Action<ITemplateParameters> templateConfig)
        {
            templateConfig = null;

            // 获取数组的items类型
            if (arrayDetails?.ItemSchema == null)
                return null;

            var itemsSchema = arrayDetails.ItemSchema;

            // 嵌套数组
            if (itemsSchema.Kind == SchemaKind.Array && itemsSchema.Array != null
                && ResolveSchemaForArray(context, itemsSchema.Array, out var nestedArrayConfig) != null && nestedArrayConfig != null)
            {
                // The recursive call only hands back a callback, so it is replayed into a scratch
                // parameter set to recover the inner array reference, which then becomes the
                // element of the outer array.
                var parameters = new TemplateParameters();
                nestedArrayConfig(parameters);
                // Each callback in this class binds exactly one key, so the first value is the
                // inner result. If it is not an ArrayItemReference, this branch is left and the
                // later checks run.
                if (parameters.Entries.Values.FirstOrDefault() is ArrayItemReference nestedArray)
                {
                    var arrayType = _registry.GetArrayType(context, nestedArray);
                    templateConfig = t => t.AddReference("$arrayType", arrayType);
                    return "$arrayType";
                }
            }

            // 字典元素
            if (itemsSchema.Kind == SchemaKind.Dictionary && itemsSchema.Map != null
                && ResolveDictionary(context, itemsSchema.Map, out var nestedDictConfig) != null && nestedDictConfig != null)
            {
                // ResolveDictionary never returns null, so any Dictionary item with Map details
                // enters here. The branch only succeeds when the bound value is a
                // DictionaryItemReference.
                var parameters = new TemplateParameters();
                nestedDictConfig(parameters);
                if (parameters.Entries.Values.FirstOrDefault() is DictionaryItemReference nestedDict)
                {
                    var arrayType = _registry.GetArrayType(context, nestedDict);
                    templateConfig = t => t.AddReference("$arrayType", arrayType);
                    return "$arrayType";
                }
            }

            // 基本类型元素
            if (itemsSchema.Kind == SchemaKind.Primitive)
            {
                var type = _typeResolver.ResolveType(itemsSchema);
                if (type != null)
                {
                    // Primitive elements get their array type from the generation context using
                    // the CLR type, while named schemas below use the conversion context's
                    // GetArrayType with the stored reference.
                    context.GetArrayType(type, out var elementType);
                    templateConfig = t => t.AddReference("$arrayType", elementType);
                    return "$arrayType";
                }
            }

            // 引用类型元素
            if (!string.IsNullOrEmpty(itemsSchema.Key) && _registry.SchemaValues.ContainsKey(itemsSchema.Key))
            {
                var reference = _registry.SchemaValues[itemsSchema.Key];
                var arrayType = _registry.GetArrayType(context, reference);
                templateConfig = t => t.AddReference("$arrayType", arrayType);
                return "$arrayType";
            }

            return null;
        }

        /// <summary>
        /// Keys are always string. Every path returns "$dictType" with a callback, so this method
        /// never yields null; unmatched values fall back to string to object.
        /// </summary>
        private string ResolveDictionary(IGenerationContext context, DictionaryDetails dictionaryDetails, out Action<ITemplateParameters> templateConfig)
        {
            templateConfig = null;

            // 没有值类型时使用 string -> object
            if (dictionaryDetails?.ValueSchema == null)
            {
                context.GetDictType(typeof(string), typeof(object), out var anyDict);
                templateConfig = t => t.AddReference("$dictType", anyDict);
                return "$dictType";
            }

            var valueSchema = dictionaryDetails.ValueSchema;

            // 数组值
            if (valueSchema.Kind == SchemaKind.Array && valueSchema.Array != null
                && ResolveSchemaForArray(context, valueSchema.Array, out var arrayConfig) != null && arrayConfig != null)
            {
                // Same replay technique as for arrays: the inner callback runs into scratch
                // parameters to recover the ArrayItemReference used as the value type.
                var parameters = new TemplateParameters();
                arrayConfig(parameters);
                if (parameters.Entries.Values.FirstOrDefault() is ArrayItemReference arrayValue)
                {
                    context.GetDictType(typeof(string), arrayValue, out var arrayDict);
                    templateConfig = t => t.AddReference("$dictType", arrayDict);
                    return "$dictType";
                }
            }

            // 嵌套字典值
            if (valueSchema.Kind == SchemaKind.Dictionary && valueSchema.Map != null
                && ResolveDictionary(context, valueSchema.Map, out var nestedConfig) != null && nestedConfig != null)
            {
                // A map whose values are maps recovers the inner DictionaryItemReference and uses
                // it as the value type of the outer map.
                var parameters = new TemplateParameters();
                nestedConfig(parameters);
                if (parameters.Entries.Values.FirstOrDefault() is DictionaryItemReference dictValue)
                {
                    context.GetDictType(typeof(string), dictValue, out var nestedDict);
                    templateConfig = t => t.AddReference("$dictType", nestedDict);
                    return "$dictType";
                }
            }

            // 基本类型值
            if (valueSchema.Kind == SchemaKind.Primitive)
            {
                var type = _typeResolver.ResolveType(valueSchema);
                if (type != null)
                {
                    context.GetDictType(typeof(string), type, out var primitiveDict);
                    templateConfig = t => t.AddReference("$dictType", primitiveDict);
                    return "$dictType";
                }
            }

            // 引用类型值
            if (!string.IsNullOrEmpty(valueSchema.Key) && _registry.SchemaValues.ContainsKey(valueSchema.Key))
            {
                var reference = _registry.SchemaValues[valueSchema.Key];
                context.GetDictType(typeof(string), reference, out var referenceDict);
                templateConfig = t => t.AddReference("$dictType", referenceDict);
                return "$dictType";
            }

            // 对象值
            if (valueSchema.Kind == SchemaKind.Object && valueSchema.Object != null)
            {
                // An inline object value is not looked up by name here; its values are typed as
                // object.
                context.GetDictType(typeof(string), typeof(object), out var objectDict);
                templateConfig = t => t.AddReference("$dictType", objectDict);
                return "$dictType";
            }

            // 按组件名查找
            if (!string.IsNullOrEmpty(valueSchema.Name))
            {
                // Tries the OpenAPI components pointer first and the bare name second, so "Pet" is
                // looked up as "#/components/schemas/Pet" and then as "Pet". The first key present
                // wins.
                foreach (var key in new[] { "#/components/schemas/" + valueSchema.Name, valueSchema.Name })
                {
                    if (_registry.SchemaValues.ContainsKey(key))
                    {
                        var reference = _registry.SchemaValues[key];
                        context.GetDictType(typeof(string), reference, out var schemaDict);
                        templateConfig = t => t.AddReference("$dictType", schemaDict);
                        return "$dictType";
                    }
                }
            }

            // Reached when the value schema matched nothing above, including a primitive the
            // resolver cannot map.
            context.GetDictType(typeof(string), typeof(object), out var fallbackDict);
            templateConfig = t => t.AddReference("$dictType", fallbackDict);
            return "$dictType";
        }

        /// <summary>
        /// Scratch parameter set used only to replay callbacks and read back what they bound. It
        /// stores each value by key, and a later add with the same key replaces the earlier value.
        /// </summary>
        private class TemplateParameters : ITemplateParameters
        {
            private readonly Dictionary<string, object> entries = new Dictionary<string, object>();

            public Dictionary<string, object> Entries => entries;

            public ITemplateParameters AddType(string key, Type type)
            {
                Entries[key] = type;
                return this;
            }

            public ITemplateParameters AddTypeWithCallback(string key, Type type, Action<string> callback)
            {
                Entries[key] = type;
                return this;
            }

            public ITemplateParameters AddReference(string key, BindingInfo reference)
            {
                Entries[key] = reference;
                return this;
            }

            public ITemplateParameters AddReferenceWithCallback(string key, BindingInfo reference, Action<string> callback)
            {
                Entries[key] = reference;
                return this;
            }

            public ITemplateParameters AddValue(string key, ConvertedValue value)
            {
                Entries[key] = value;
                return this;
            }

            public ITemplateParameters AddValueWithCallback(string key, ConvertedValue value, Action<string> callback)
            {
                Entries[key] = value;
                return this;
            }

            public ITemplateParameters AddStringWithFiles(string key, string content, params FileOutput[] customFiles)
            {
                Entries[key] = content;
                return this;
            }

            public ITemplateParameters AddLazyString(string key, Func<string> factory)
            {
                Entries[key] = factory;
                return this;
            }
        }
    }
}
