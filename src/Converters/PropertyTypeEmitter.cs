/*
 * Adds expandable properties, which hold either an identifier string or the referenced object, to
 * an annotation sink. A property with a type schema is matched against known unions, then against
 * bound object types, and is otherwise emitted as inline text. A property with only a type name is
 * matched against recursiveTypeMapping by sanitized name, and is otherwise emitted as inline text.
 * Object and inline results take the form 'string | T', widened to 'string | T | D' when
 * hasDeletedType accepts the deleted name D. Name conversion and the deleted-type rules come in as
 * delegates, and the class holds nothing beyond them.
 */
using System;
using System.Collections.Generic;
using App.Bindings;
using Builders;
using Facades;
namespace Converters
{
    /// <summary>
    /// Resolves expandable property types that hold either an identifier string or the referenced type.
    /// </summary>
    internal class PropertyTypeEmitter : IExpandablePropertyEmitter, IPropertyGuard
    {
        /// <summary>
        /// Converts a schema or type name to the PascalCase text used in the union types.
        /// </summary>
        private readonly Func<string, string> toPascalCase;
        /// <summary>
        /// Derives the deleted-variant name from a PascalCase type name; the result is used only
        /// when hasDeletedType accepts it.
        /// </summary>
        private readonly Func<string, string> getDeletedTypeName;
        private readonly Func<string, bool> hasDeletedType;
        /// <summary>
        /// Normalizes a raw type name into the key form used to look up recursiveTypeMapping.
        /// </summary>
        private readonly Func<string, string> sanitizeTypeName;

        public PropertyTypeEmitter(
            Func<string, string> toPascalCase,
            Func<string, string> getDeletedTypeName,
            Func<string, bool> hasDeletedType,
            Func<string, string> sanitizeTypeName)
        {
            this.toPascalCase = toPascalCase ?? throw new ArgumentNullException(nameof(toPascalCase));
            this.getDeletedTypeName = getDeletedTypeName ?? throw new ArgumentNullException(nameof(getDeletedTypeName));
            this.hasDeletedType = hasDeletedType ?? throw new ArgumentNullException(nameof(hasDeletedType));
            this.sanitizeTypeName = sanitizeTypeName ?? throw new ArgumentNullException(nameof(sanitizeTypeName));
        }

        /// <summary>
        /// An expandable property holds an id or the referenced object, so as the property guard
        /// this tells the properties whose type may differ between the schemas that declare them.
        /// </summary>
        public bool IsExpandable(PropertyDefinition property) => property.IsExpandable();

        /// <summary>
        /// A type schema takes precedence over a type name, and with neither the call throws
        /// InvalidOperationException. recursiveTypeMapping maps generated type names to bindings,
        /// and processedSchemas collects what the union paths consumed.
        /// </summary>
        public void AddExpandableProperty(
            IAnnotationSink sink,
            string propertyName,
            PropertyDefinition property,
            IDictionary<string, BindingInfo> typeReferences,
            IDictionary<string, (string TypeName, FileOutput TypeDefinition)> unionTypes,
            IDictionary<string, (string TypeName, FileOutput TypeDefinition)> aliasTypes,
            IDictionary<string, BindingInfo> recursiveTypeMapping,
            HashSet<string> processedSchemas)
        {
            // Handle nested complex types (GetOffsetResult pattern)
            SchemaNode complexType = property.TypeSchema;
            if (complexType is not null)
            {
                this.HandleComplexNestedExpandableType(sink, propertyName, property, typeReferences, unionTypes, recursiveTypeMapping, processedSchemas);
                return;
            }

            // Handle primitive types with deletion handling (streamWithIdAndComments pattern)
            if (!string.IsNullOrEmpty(property.TypeName()))
            {
                this.HandleSimpleExpandableType(sink, propertyName, property, recursiveTypeMapping, processedSchemas);
                return;
            }

            throw new InvalidOperationException($"Expandable property '{propertyName}' has no type information.");
        }

        /// <summary>
        /// Handles three cases in order: a known union, a key bound in typeReferences, and
        /// otherwise inline text built from the schema name.
        /// </summary>
        private void HandleComplexNestedExpandableType(
            IAnnotationSink sink,
            string propertyName,
            PropertyDefinition property,
            IDictionary<string, BindingInfo> typeReferences,
            IDictionary<string, (string TypeName, FileOutput TypeDefinition)> unionTypes,
            IDictionary<string, BindingInfo> recursiveTypeMapping,
            HashSet<string> processedSchemas)
        {
            SchemaNode complexType = property.TypeSchema;

            // Check if this is referencing an existing union type
            if (complexType.Kind == SchemaKind.Union
                && !string.IsNullOrEmpty(complexType.Key)
                && unionTypes.ContainsKey(complexType.Key))
            {
                (string TypeName, FileOutput TypeDefinition) unionInfo = unionTypes[complexType.Key];
                // Looked up by the union's generated type name. With a binding, $unionType gets a
                // reference; without one, it gets the name as plain text with no file
                // dependencies.
                if (recursiveTypeMapping.ContainsKey(unionInfo.TypeName))
                {
                    BindingInfo unionReference = recursiveTypeMapping[unionInfo.TypeName];
                    sink.AddProperty(propertyName, "$unionType",
                        writer => writer.AddReference("$unionType", unionReference),
                        null,
                        false,
                        null,
                        null);
                }
                else
                {
                    sink.AddProperty(propertyName, "$unionType",
                        writer => writer.AddStringWithFiles("$unionType", unionInfo.TypeName, Array.Empty<FileOutput>()),
                        null,
                        false,
                        null,
                        null);
                }
                // The schema key is recorded only for unions; the object and inline cases leave
                // processedSchemas unchanged.
                processedSchemas.Add(complexType.Key);
                return;
            }

            // Check if this is referencing an existing object type
            if (!string.IsNullOrEmpty(complexType.Key)
                && typeReferences.ContainsKey(complexType.Key))
            {
                BindingInfo referencedType = typeReferences[complexType.Key];
                // The deleted name comes from the PascalCase schema name, not from the binding.
                // For example, if getDeletedTypeName turns 'Customer' into 'DeletedCustomer' and
                // hasDeletedType accepts it, the type becomes 'string | $type | $deleted' with
                // both placeholders filled.
                string cleanName = this.toPascalCase(complexType.Name);
                string deletedTypeName = this.getDeletedTypeName(cleanName);

                if (this.hasDeletedType(deletedTypeName))
                {
                    sink.AddProperty(propertyName, "string | $type | $deleted",
                        writer =>
                        {
                            writer.AddReference("$type", referencedType);
                            // The deleted type is written as name text only, so no file reference
                            // is added for it.
                            writer.AddStringWithFiles("$deleted", deletedTypeName, Array.Empty<FileOutput>());
                        },
                        null,
                        false,
                        null,
                        null);
                }
                else
                {
                    sink.AddProperty(propertyName, "string | $type",
                        writer => writer.AddReference("$type", referencedType),
                        null,
                        false,
                        null,
                        null);
                }
                return;
            }

            // Fallback: Generate inline union for complex nested types not found in definitions
            string inlineTypeName = this.toPascalCase(complexType.Name);
            string inlineDeletedTypeName = this.getDeletedTypeName(inlineTypeName);
            
            if (this.hasDeletedType(inlineDeletedTypeName))
            {
                // This overload takes the type text first and the property name second, the
                // reverse of the template overload used above.
                sink.AddProperty($"string | {inlineTypeName} | {inlineDeletedTypeName}", propertyName,
                    null, false, null, null
                );
            }
            else
            {
                sink.AddProperty($"string | {inlineTypeName}", propertyName,
                    null, false, null, null
                );
            }
        }

        /// <summary>
        /// Handles properties that carry only a type name.
        /// </summary>
        private void HandleSimpleExpandableType(
            IAnnotationSink sink,
            string propertyName,
            PropertyDefinition property,
            IDictionary<string, BindingInfo> recursiveTypeMapping,
            HashSet<string> processedSchemas)
        {
            // Check if this references a handlebars-generated type first
            string sanitizedTypeName = this.sanitizeTypeName(property.TypeName());
            if (recursiveTypeMapping.ContainsKey(sanitizedTypeName))
            {
                BindingInfo boundType = recursiveTypeMapping[sanitizedTypeName];
                sink.AddProperty(propertyName, "$unionType",
                    writer => writer.AddReference("$unionType", boundType),
                    null,
                    false,
                    null,
                    null);
                // Records the sanitized name rather than a schema key, unlike the union case in
                // HandleComplexNestedExpandableType.
                processedSchemas.Add(sanitizedTypeName);
                return;
            }

            // The inline fallback converts the raw type name, not the sanitized one used for the
            // lookup above.
            string primitiveTypeName = this.toPascalCase(property.TypeName());
            string deletedTypeName = this.getDeletedTypeName(primitiveTypeName);
            
            if (this.hasDeletedType(deletedTypeName))
            {
                sink.AddProperty($"string | {primitiveTypeName} | {deletedTypeName}", propertyName,
                    null, false, null, null
                );
            }
            else
            {
                sink.AddProperty($"string | {primitiveTypeName}", propertyName,
                    null, false, null, null
                );
            }
        }
    }
}
