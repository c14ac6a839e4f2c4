/*
 * Adds a dictionary-typed property to an annotation sink. The value type comes from the property's
 * value schema or, if there is none, from its value type name. With a value schema the branches
 * run in a fixed order: free-form complex values, values already bound in typeReferences, known
 * unions, known aliases, primitives, then any other kind by a cleaned name. Union and alias values
 * prefer a binding found by type name in the constructor's tables and otherwise fall back to the
 * plain type name. Either way, the schema key is added to the matching processed set passed in by
 * the caller. Every map built here has string keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Bindings;
using Builders;
using CodeGen;
using Facades;
using SchemaGeneration;
namespace Converters
{
    /// <summary>
    /// Resolves and generates dictionary/Record types for TypeScript code generation.
    /// </summary>
    internal class DictionaryPropertyEmitter : IDictionaryPropertyEmitter
    {
        private readonly Func<SchemaProperty, Dictionary<string, object>, string> getDictionaryValueTypeExpression;
        /// <summary>
        /// Maps a primitive value schema to a CLR type, returning null when there is no primitive
        /// match.
        /// </summary>
        private readonly Func<SchemaNode, Type> getPrimitiveType;
        /// <summary>
        /// Maps a value type name to a cleaned name; the result 'dictionary' selects a nested map.
        /// </summary>
        private readonly Func<string, string> mapPrimitiveTypeName;
        /// <summary>
        /// Union bindings keyed by generated type name, not by schema key. They are checked before
        /// falling back to the name as text.
        /// </summary>
        private readonly IReadOnlyDictionary<string, BindingInfo> unionTypeReferences;
        /// <summary>
        /// Alias bindings, keyed by generated type name in the same way as the union table.
        /// </summary>
        private readonly IReadOnlyDictionary<string, BindingInfo> aliasTypeReferences;
        /// <summary>
        /// Builds every map type reference through GetDictType.
        /// </summary>
        private readonly IGenerationContext definition;
        private readonly ITypeWriter typeWriter;
        
        public DictionaryPropertyEmitter(
            Func<SchemaProperty, Dictionary<string, object>, string> getDictionaryValueTypeExpression,
            Func<SchemaNode, Type> getPrimitiveType,
            Func<string, string> mapPrimitiveTypeName,
            IReadOnlyDictionary<string, BindingInfo> unionTypeReferences,
            IReadOnlyDictionary<string, BindingInfo> aliasTypeReferences,
            IGenerationContext definition,
            ITypeWriter typeWriter)
        {
            // Every dependency is required, so a null argument fails at construction rather than
            // later during emission.
            this.getDictionaryValueTypeExpression = getDictionaryValueTypeExpression ?? throw new ArgumentNullException(nameof(getDictionaryValueTypeExpression));
            this.getPrimitiveType = getPrimitiveType ?? throw new ArgumentNullException(nameof(getPrimitiveType));
            this.mapPrimitiveTypeName = mapPrimitiveTypeName ?? throw new ArgumentNullException(nameof(mapPrimitiveTypeName));
            this.unionTypeReferences = unionTypeReferences ?? throw new ArgumentNullException(nameof(unionTypeReferences));
            this.aliasTypeReferences = aliasTypeReferences ?? throw new ArgumentNullException(nameof(aliasTypeReferences));
            this.definition = definition ?? throw new ArgumentNullException(nameof(definition));
            this.typeWriter = typeWriter ?? throw new ArgumentNullException(nameof(typeWriter));
        }
        
        public bool IsDictionary(PropertyDefinition property) => property.IsDictionary();

        /// <summary>
        /// A value schema takes precedence over a value type name. A property with neither throws
        /// InvalidOperationException, because no value type can be chosen.
        /// </summary>
        public void AddDictionaryProperty(IAnnotationSink sink,
                                             string propertyName,
                                             PropertyDefinition property,
                                             IDictionary<string, BindingInfo> typeReferences,
                                             IDictionary<string, (string TypeName, FileOutput TypeDefinition)> unionTypes,
                                             IDictionary<string, (string TypeName, FileOutput TypeDefinition)> aliasTypes,
                                             IDictionaryTypeResolver dictionaryResolver,
                                             HashSet<string> processedUnionSchemas,
                                             HashSet<string> processedAliasSchemas,
                                             HashSet<string> processedDictionarySchemas)
        {
            // Check if this property resolves to a dictionary type with type information
            if (property.ValueSchema is not null)
            {
                // The type tables and processed sets go through unchanged; the handler records the
                // union or alias keys it consumes.
                this.HandleDictionaryPropertyWithTypeInfo(sink, propertyName, property, typeReferences, unionTypes, aliasTypes, dictionaryResolver, processedUnionSchemas, processedAliasSchemas, processedDictionarySchemas);
                return;
            }
            
            // Check if this is just a complex type reference 
            if (!string.IsNullOrEmpty(property.ValueType()))
            {
                this.HandleSimpleDictionaryWithComplexValue(sink, propertyName, property);
                return;
            }
            
            throw new InvalidOperationException($"Dictionary property '{propertyName}' has no value type information. This indicates incomplete type extraction from the OpenAPI schema.");
        }

        /// <summary>
        /// The first matching check returns. So a union or alias schema whose key is also in
        /// typeReferences takes the typeReferences branch, and its key is not added to
        /// processedUnionSchemas or processedAliasSchemas.
        /// </summary>
        private void HandleDictionaryPropertyWithTypeInfo(
            IAnnotationSink sink,
            string propertyName,
            PropertyDefinition property,
            IDictionary<string, BindingInfo> typeReferences,
            IDictionary<string, (string TypeName, FileOutput TypeDefinition)> unionTypes,
            IDictionary<string, (string TypeName, FileOutput TypeDefinition)> aliasTypes,
            IDictionaryTypeResolver dictionaryResolver,
            HashSet<string> processedUnionSchemas,
            HashSet<string> processedAliasSchemas,
            HashSet<string> processedDictionarySchemas)
        {
            SchemaNode valueTypeInfo = property.ValueSchema;
            
            // Handle free-form dictionary values first
            if (valueTypeInfo.Kind == SchemaKind.Complex)
            {
                // Complex values always become a string-to-object map; this check runs before any
                // key lookup.
                this.definition.GetDictType(typeof(string), typeof(object), out DictionaryItemReference anyRecordType);
                sink.AddProperty(anyRecordType, propertyName, null, false, null, null);
                return;
            }

            // Handle values that reference an already known type
            if (!string.IsNullOrEmpty(valueTypeInfo.Key)
                && typeReferences.ContainsKey(valueTypeInfo.Key))
            {
                BindingInfo referencedType = typeReferences[valueTypeInfo.Key];
                // This overload takes the key and value types separately instead of a prebuilt map
                // reference.
                sink.AddProperty(typeof(string), referencedType, propertyName, null, false, null, null);
                return;
            }

            // Handle union values
            if (valueTypeInfo.Kind == SchemaKind.Union
                && !string.IsNullOrEmpty(valueTypeInfo.Key)
                && unionTypes.ContainsKey(valueTypeInfo.Key))
            {
                (string TypeName, FileOutput TypeDefinition) unionInfo = unionTypes[valueTypeInfo.Key];
                // The lookup uses the generated type name from unionTypes, so unionTypeReferences
                // must be keyed by that name.
                if (this.unionTypeReferences.ContainsKey(unionInfo.TypeName))
                {
                    BindingInfo unionReference = this.unionTypeReferences[unionInfo.TypeName];
                    this.definition.GetDictType(typeof(string), unionReference, out DictionaryItemReference unionRecordType);
                    sink.AddProperty(unionRecordType, propertyName, null, false, null, null);
                }
                else
                {
                    // Without a binding, the map value is the type name as text.
                    this.definition.GetDictType(typeof(string), unionInfo.TypeName, out DictionaryItemReference unionRecordType);
                    sink.AddProperty(unionRecordType, propertyName, null, false, null, null);
                }
                // The key is added on both paths, with or without a binding.
                processedUnionSchemas.Add(valueTypeInfo.Key);
                return;
            }

            // Handle alias values
            if (valueTypeInfo.Kind == SchemaKind.Alias
                && !string.IsNullOrEmpty(valueTypeInfo.Key)
                && aliasTypes.ContainsKey(valueTypeInfo.Key))
            {
                (string TypeName, FileOutput TypeDefinition) aliasInfo = aliasTypes[valueTypeInfo.Key];
                if (this.aliasTypeReferences.ContainsKey(aliasInfo.TypeName))
                {
                    BindingInfo aliasReference = this.aliasTypeReferences[aliasInfo.TypeName];
                    this.definition.GetDictType(typeof(string), aliasReference, out DictionaryItemReference aliasRecordType);
                    sink.AddProperty(aliasRecordType, propertyName, null, false, null, null);
                }
                else
                {
                    this.definition.GetDictType(typeof(string), aliasInfo.TypeName, out DictionaryItemReference aliasRecordType);
                    sink.AddProperty(aliasRecordType, propertyName, null, false, null, null);
                }
                processedAliasSchemas.Add(valueTypeInfo.Key);
                return;
            }

            // A primitive value becomes a string-keyed map whose value is the CLR type from
            // getPrimitiveType.
            if (valueTypeInfo.Kind == SchemaKind.Primitive)
            {
                Type primitiveType = this.getPrimitiveType(valueTypeInfo);
                if (primitiveType != null)
                {
                    sink.AddProperty(typeof(string), primitiveType, propertyName, null, false, null, null);
                    return;
                }
            }
            else
            {
                // Handle remaining value types - clean up the full OpenAPI type name
                string cleanPrimitiveType = this.CleanPrimitiveTypeName(valueTypeInfo.Name);
                // Covers any other kind. For example, a value schema named 'order_status' gives a
                // map of 'OrderStatus' through CleanPrimitiveTypeName.
                this.definition.GetDictType(typeof(string), cleanPrimitiveType, out DictionaryItemReference recordType);
                sink.AddProperty(recordType, propertyName, null, false, null, null);
            }
        }

        /// <summary>
        /// Splits on underscores, hyphens and spaces, drops empty parts, and upper-cases each
        /// part's first letter; a part that is wholly upper case also has the rest lowered. For
        /// example, 'API_key-value' gives API, key and value, then 'Api', 'Key' and 'Value', joined
        /// as 'ApiKeyValue'.
        /// </summary>
        private string CleanPrimitiveTypeName(string openApiPrimitiveType)
        {
            // A null or empty name comes back unchanged.
            if (string.IsNullOrEmpty(openApiPrimitiveType))
                return openApiPrimitiveType;
                
            // Split on OpenAPI name separators
            string[] parts = openApiPrimitiveType.Split(['_', '-', ' '], StringSplitOptions.RemoveEmptyEntries);
            // Reached when the name is only separators, such as '__', which is returned as given.
            if (parts.Length == 0)
                return openApiPrimitiveType;
                
            // Convert each part to PascalCase for proper TypeScript types
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length > 0)
                {
                    // All-uppercase parts keep only their first letter in upper case
                    if (parts[i].Length > 1 && parts[i] == parts[i].ToUpper())
                    {
                        // Requiring more than one character keeps single letters such as 'A' as
                        // they are. Digits equal their upper case, so '2FA' becomes '2fa'.
                        parts[i] = char.ToUpper(parts[i][0]).ToString() + parts[i].Substring(1).ToLower();
                    }
                    else
                    {
                        // Mixed-case parts keep their inner capitals, so 'userId' becomes
                        // 'UserId'.
                        parts[i] = char.ToUpper(parts[i][0]) + (parts[i].Length > 1 ? parts[i].Substring(1) : "");
                    }
                }
            }
            
            return string.Join("", parts);
        }

        /// <summary>
        /// Used when the property has a value type name but no value schema.
        /// </summary>
        private void HandleSimpleDictionaryWithComplexValue(
            IAnnotationSink sink,
            string propertyName,
            PropertyDefinition property)
        {
            string cleanTypeName = this.mapPrimitiveTypeName(property.ValueType());
            // The mapped name 'dictionary' means the values are themselves maps, so the property
            // becomes a map of maps of object.
            if (cleanTypeName == "dictionary")
            {
                this.definition.GetDictType(typeof(string), typeof(object), out DictionaryItemReference innerRecordType);
                this.definition.GetDictType(typeof(string), innerRecordType, out DictionaryItemReference nestedRecordType);
                sink.AddProperty(nestedRecordType, propertyName, null, false, null, null);
                return;
            }

            // Otherwise the mapped name is used as the value type text with no further cleaning.
            this.definition.GetDictType(typeof(string), cleanTypeName, out DictionaryItemReference recordType);
            sink.AddProperty(recordType, propertyName, null, false, null, null);
        }
    }
}
