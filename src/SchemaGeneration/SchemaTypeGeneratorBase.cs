using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using App.Setup;
using Facades;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Base class for generators that turn OpenAPI schemas into registered type definitions
    /// </summary>
    internal abstract class SchemaTypeGeneratorBase : GeneratorBase
    {
        protected readonly TypeRegistry typeRegistry;
        protected readonly ISchemaKindResolver typeKindDetermination;
        protected readonly ITypeNameResolver schemaUtility;

        /// <summary>
        /// These are implemented by subclasses. The helpers in this class use typeRegistry
        /// directly.
        /// </summary>
        public abstract int GetPriority();

        public abstract bool CanRegister(string typeName, OpenApiSchema schema);

        public abstract void Register(string typeName, OpenApiSchema schema);

        protected SchemaTypeGeneratorBase(TypeRegistry typeRegistry, ISchemaKindResolver typeKindDetermination, ITypeNameResolver schemaUtility)
        {
            // All three collaborators are required, and null fails at construction rather than on
            // first use.
            this.typeRegistry = typeRegistry ?? throw new ArgumentNullException(nameof(typeRegistry));
            this.typeKindDetermination = typeKindDetermination ?? throw new ArgumentNullException(nameof(typeKindDetermination));
            this.schemaUtility = schemaUtility ?? throw new ArgumentNullException(nameof(schemaUtility));
        }

        /// <summary>
        /// Extracts the type name from an OpenAPI schema reference
        /// </summary>
        /// <param name="reference">The reference string (e.g., "#/components/schemas/UserInput")</param>
        /// <param name="schema">The schema containing the reference</param>
        /// <returns>Extracted type name or fallback if extraction fails</returns>
        protected string ResolveSchemaReference(string reference, OpenApiSchema schema)
        {
            // Handle webhook-specific references first
            if (reference.StartsWith("#/components/schemas/webhooks_"))
            {
                // For webhook components, use the standard extraction
                return NameFormatter.ExtractTypeNameFromReference(reference);
            }
            
            // Handle regular component schema references
            if (reference.StartsWith("#/components/schemas/"))
            {
                return NameFormatter.ExtractTypeNameFromReference(reference);
            }

            // Fallback: use schema.Title if available
            if (!string.IsNullOrEmpty(schema.Title))
            {
                // Without a component reference, the title is formatted as if it were a component
                // name.
                return NameFormatter.ExtractTypeNameFromReference("#/components/schemas/" + schema.Title);
            }
            
            // Final fallback: try extraction anyway
            return NameFormatter.ExtractTypeNameFromReference(reference);
        }

        /// <summary>
        /// Builds property definitions from OpenAPI schema properties
        /// </summary>
        /// <param name="openApiSchema">The OpenAPI schema containing properties to process</param>
        /// <param name="parentTypeName">Optional parent type name for nested object naming</param>
        /// <param name="expandableFields">Optional set of property names that are expandable</param>
        /// <returns>Dictionary of property name to PropertyDefinition, empty if no properties exist</returns>
        protected Dictionary<string, PropertyDefinition> BuildEnhancedProperties(OpenApiSchema openApiSchema, string? parentTypeName = null, HashSet<string>? expandableFields = null)
        {
            var properties = new Dictionary<string, PropertyDefinition>();

            if (openApiSchema.Properties == null) 
                return properties;

            foreach (var prop in openApiSchema.Properties)
            {
                var propertyName = prop.Key;
                var propertySchema = prop.Value;
                
                // Blank names and null schemas are skipped without an entry in the result.
                if (string.IsNullOrWhiteSpace(propertyName) || propertySchema == null)
                    continue;

                // Determine if property is required from the parent schema
                bool isRequired = openApiSchema.Required?.Contains(propertyName) ?? false;

                // Determine if property is expandable from x-expandableFields
                bool isExpandable = expandableFields?.Contains(propertyName) ?? false;

                var enhancedProperty = new PropertyDefinition();

                // Core properties
                enhancedProperty.IsRequired(isRequired);
                enhancedProperty.IsNullable(propertySchema.Nullable);
                enhancedProperty.IsExpandable(isExpandable);
                enhancedProperty.DefaultValue(ConvertDefaultValue(propertySchema.Default));

                // Description and documentation
                enhancedProperty.Description(propertySchema.Description);
                enhancedProperty.Format(propertySchema.Format);

                // String validation properties
                enhancedProperty.MinLength(propertySchema.MinLength);
                enhancedProperty.MaxLength(propertySchema.MaxLength);
                enhancedProperty.Pattern(propertySchema.Pattern);

                // Number validation properties
                enhancedProperty.MinimumValue(propertySchema.Minimum);
                enhancedProperty.MaximumValue(propertySchema.Maximum);
                enhancedProperty.ExclusiveMinimum(propertySchema.ExclusiveMinimum);
                enhancedProperty.ExclusiveMaximum(propertySchema.ExclusiveMaximum);

                // Array constraints
                enhancedProperty.MinItems(propertySchema.MinItems);
                enhancedProperty.MaxItems(propertySchema.MaxItems);

                // Additional metadata
                enhancedProperty.ExampleValue(ConvertExampleValue(propertySchema.Example));
                enhancedProperty.IsDeprecated(propertySchema.Deprecated);

                // Handle array types before general type name extraction
                if (propertySchema.Type == "array" && propertySchema.Reference == null)
                {
                    // Handle inline arrays - extract item type
                    enhancedProperty.IsArray(true);
                    // Inline arrays carry their type in ArrayItemType, so TypeName is cleared.
                    enhancedProperty.TypeName(null);
                    
                    if (propertySchema.Items != null)
                    {
                        // Handle nested arrays recursively
                        if (propertySchema.Items.Type == "array")
                        {
                            // This is an array of arrays - build the inner array type
                            string innerArrayTypeName = $"{parentTypeName}_{propertyName}_NestedArray";
                            var innerArrayType = BuildArrayTypeDefinition(innerArrayTypeName, propertySchema.Items);
                            
                            // Register the inner array type if not already exists
                            try 
                            {
                                typeRegistry.Get(innerArrayTypeName);
                            }
                            catch (KeyNotFoundException)
                            {
                                typeRegistry.Register(innerArrayTypeName, innerArrayType, propertySchema.Items);
                            }
                            
                            enhancedProperty.ArrayItemType(innerArrayTypeName);
                        }
                        else
                        {
                            // Handle different array item types
                            string arrayItemType = GetPropertyTypeName(propertySchema.Items, propertyName + "Item", parentTypeName);
                            
                            // If no type found from extraction, default to object for arrays
                            if (string.IsNullOrEmpty(arrayItemType))
                            {
                                enhancedProperty.ArrayItemType("object");
                            }
                            // For array items that are dictionaries, record the dictionary value type
                            else if (arrayItemType == "dictionary" && propertySchema.Items != null && propertySchema.Items.Type == "object" && propertySchema.Items.AdditionalProperties != null)
                            {
                                enhancedProperty.ArrayItemType("dictionary");
                                
                                // Extract the dictionary value type (what's inside the AdditionalProperties)
                                var dictValueType = GetPropertyTypeName(propertySchema.Items.AdditionalProperties, propertyName + "Value", parentTypeName);
                                enhancedProperty.ValueType(dictValueType);
                            }
                            else
                            {
                                // Regular array item type
                                enhancedProperty.ArrayItemType(arrayItemType);
                            }
                        }
                    }
                    else
                    {
                        // No items schema, default to object
                        enhancedProperty.ArrayItemType("object");
                    }
                    
                    // Never allow an empty array item type
                    if (string.IsNullOrEmpty(enhancedProperty.ArrayItemType()))
                    {
                        enhancedProperty.ArrayItemType("object");
                    }
                }
                else
                {
                    // Handle non-array property types
                    string typeName = GetPropertyTypeName(propertySchema, propertyName, parentTypeName);
                    
                    // The overlay is detected only on inline allOf. Its reference and item names
                    // come from Reference.Id rather than from the resolved type name.
                    if (propertySchema.Reference == null)
                    {
                        // allOf with [$ref, {type: object, properties: {items: {type: array, items: $ref}}}]
                        if (propertySchema.AllOf?.Count == 2)
                        {
                            OpenApiSchema? referenceSchema = null;
                            OpenApiSchema? arraySchema = null;
                            
                            // Find the reference and array overlay schemas
                            foreach (var item in propertySchema.AllOf)
                            {
                                if (item.Reference != null)
                                {
                                    referenceSchema = item;
                                }
                                else if (item.Type == "object")
                                {
                                    // Check if this has an items array referencing another type
                                    if (item.Properties?.ContainsKey("items") ?? false)
                                    {
                                        var itemsProp = item.Properties["items"];
                                        if (itemsProp.Type == "array")
                                        {
                                            if (itemsProp.Items?.Reference != null)
                                            {
                                                arraySchema = itemsProp.Items;
                                            }
                                        }
                                    }
                                }
                            }
                            
                            // Reference combined with an array overlay
                            if (referenceSchema != null && arraySchema != null)
                            {
                                enhancedProperty.HasArrayOverlay(true);
                                enhancedProperty.OverlayBaseType(referenceSchema.Reference.Id);
                                enhancedProperty.OverlayItemTypes = new List<string> { arraySchema.Reference.Id };
                            }
                        }
                    }

                    enhancedProperty.TypeName(typeName);
                    
                    // Ensure the type name is never null for non-array properties
                    if (string.IsNullOrEmpty(enhancedProperty.TypeName()))
                    {
                        // A non-array property must have a type name, and an empty one aborts
                        // building this object.
                        throw new InvalidOperationException($"Property '{propertyName}' in '{parentTypeName}' has null/empty TypeName. Could not determine property type from schema.");
                    }
                    
                    enhancedProperty.IsArray(false);
                    enhancedProperty.ArrayItemType(null);
                    
                    // Referenced arrays are still arrays
                    if (propertySchema.Reference != null && propertySchema.Type == "array")
                    {
                        enhancedProperty.IsArray(true);
                    }
                }
                
                // Handle additionalProperties for object types (but not when we have explicit nested properties)
                if (propertySchema.Type == "object" && propertySchema.AdditionalProperties != null && propertySchema.Properties == null && propertySchema.Reference == null)
                {
                    enhancedProperty.IsDictionary(true);
                    enhancedProperty.TypeName(null); // Clear TypeName for dictionaries
                    enhancedProperty.ValueType(GetPropertyTypeName(propertySchema.AdditionalProperties, propertyName + "Value", parentTypeName));
                }
                // Handle 'dictionary' type names that represent Dictionary types
                else if (enhancedProperty.TypeName() == "dictionary")
                {
                    enhancedProperty.IsDictionary(true);
                    // For dictionary types with additionalProperties, use that type as the ValueType
                    if (propertySchema.AdditionalProperties != null)
                    {
                        enhancedProperty.ValueType(GetPropertyTypeName(propertySchema.AdditionalProperties, propertyName + "Value", parentTypeName));
                    }
                    // Handle allOf case where additionalProperties are nested in allOf arrays
                    else if (propertySchema.AllOf?.Count > 0)
                    {
                        // Look for additionalProperties in allOf arrays
                        foreach (var allOfItem in propertySchema.AllOf)
                        {
                            if (allOfItem.AdditionalProperties != null)
                            {
                                enhancedProperty.ValueType(GetPropertyTypeName(allOfItem.AdditionalProperties, propertyName + "Value", parentTypeName));
                                break;
                            }
                        }
                        // If no additionalProperties found in allOf, default to object value type
                        if (string.IsNullOrEmpty(enhancedProperty.ValueType()))
                        {
                            // If no allOf member has additionalProperties, the value type defaults
                            // to object.
                            enhancedProperty.ValueType("object");
                        }
                    }
                    else
                    {
                        // No additionalProperties and dictionary TypeName - default to object value type
                        enhancedProperty.ValueType("object");
                    }
                }
                else
                {
                    // Non-dictionaries have ValueType cleared, except arrays of dictionaries, which
                    // keep the value type set above.
                    enhancedProperty.IsDictionary(false);
                    if (enhancedProperty.ArrayItemType() != "dictionary")
                        enhancedProperty.ValueType(null); // Clear ValueType when not dictionary
                }

                // Store in result dictionary
                properties[propertyName] = enhancedProperty;
            }

            return properties;
        }

        /// <summary>
        /// Extracts the type name for a property schema, handling references, primitives, and complex types
        /// </summary>
        /// <param name="propertySchema">The property schema to analyze</param>
        /// <param name="propertyName">The property name for context</param>
        /// <param name="parentTypeName">The parent type name for nested naming (optional)</param>
        /// <returns>The extracted type name or appropriate fallback/reference</returns>
        protected string GetPropertyTypeName(OpenApiSchema propertySchema, string? propertyName = null, string? parentTypeName = null)
        {
            // A null schema is a caller error, and no fallback type is given for it.
            if (propertySchema == null)
                throw new ArgumentException("Property schema cannot be null when extracting property type name");

            // Handle references FIRST (before any other checks)
            if (propertySchema.Reference != null)
            {
                // The full reference string from ReferenceV3, for example
                // "#/components/schemas/User", is preferred. The resolver is used only when
                // ReferenceV3 is null.
                return propertySchema.Reference.ReferenceV3 
                    ?? schemaUtility.PrepareReferenceTypeName(propertySchema.Reference.Type, propertySchema.Reference.Id);
            }

            // Handle union schemas (OneOf, AnyOf)
            if (propertySchema.OneOf?.Count > 0 || propertySchema.AnyOf?.Count > 0)
            {
                return ProcessUnionProperty(propertySchema, propertyName, parentTypeName);
            }
            
            if (propertySchema.AllOf?.Count > 0)
            {
                // allOf with single $ref = just reference
                if (propertySchema.AllOf.Count == 1 && propertySchema.AllOf[0].Reference != null)
                {
                    var reference = propertySchema.AllOf[0].Reference;
                    return reference.ReferenceV3 
                        ?? schemaUtility.PrepareReferenceTypeName(reference.Type, reference.Id);
                }
                // Only treat compositions classified as unions as unions
                if (typeKindDetermination.DetermineSchemaKind(propertySchema) == SchemaKind.Union)
                {
                    return ProcessUnionProperty(propertySchema, propertyName, parentTypeName);
                }
                
                // Take the first specific member type, else the first member type found
                string? firstTypeName = null;
                // The first member that is neither "dictionary" nor "object" wins. For example,
                // [dictionary, Pet] gives Pet, and [object] gives "object". Members are resolved
                // in order, so earlier members may register types even when a later member wins.
                foreach (var member in propertySchema.AllOf)
                {
                    var memberTypeName = GetPropertyTypeName(member, propertyName, parentTypeName);
                    if (!string.IsNullOrEmpty(memberTypeName) && firstTypeName == null)
                    {
                        firstTypeName = memberTypeName;
                    }
                    if (!string.IsNullOrEmpty(memberTypeName) && memberTypeName != "dictionary" && memberTypeName != "object")
                    {
                        return memberTypeName;
                    }
                }
                
                if (!string.IsNullOrEmpty(firstTypeName))
                {
                    return firstTypeName;
                }
                
                // Reached only when every member resolved to an empty name, and this aborts the
                // whole property build.
                throw new InvalidOperationException($"No type found for allOf property '{propertyName}' in '{parentTypeName}'. AllOf composition did not produce a valid type.");
            }
            
            // Handle arrays
            if (propertySchema.Type == "array")
            {
                // Use consistent underscore format for array types
                var arrayTypeName = $"{(parentTypeName ?? "inline")}_{propertyName ?? "array"}_ArrayType";
                
                try
                {
                    typeRegistry.Get(arrayTypeName);
                    return arrayTypeName;
                }
                catch (KeyNotFoundException)
                {
                    var arrayType = BuildArrayTypeDefinition(arrayTypeName, propertySchema);
                    typeRegistry.Register(arrayTypeName, arrayType, propertySchema);
                    return arrayTypeName;
                }
            }

            // Handle nested objects (object without specific reference)
            if (propertySchema.Type == "object" || (propertySchema.Properties?.Count > 0))
            {
                // An object with additionalProperties and no properties is a dictionary
                if (propertySchema.AdditionalProperties != null)
                {
                    // An object with additionalProperties and no properties is a dictionary. One
                    // with both keeps a named object type.
                    if (propertySchema.Properties == null || propertySchema.Properties.Count == 0)
                    {
                        return "dictionary";
                    }
                }
                
                // Nested objects of array items stay generic
                if (propertyName?.EndsWith("Item") == true)
                {
                    return "object";
                }
                
                var nestedName = GenerateInlineTypeName(propertySchema, propertyName);
                CreateNestedObjectType(nestedName, propertySchema);
                
                return nestedName;
            }
            
            // Handle enums
            if (propertySchema.Enum?.Count > 0)
            {
                var enumTypeName = BuildEnumTypeName(parentTypeName, propertyName);
                CreateInlineEnumType(enumTypeName, propertySchema);
                return enumTypeName;
            }
            
            // Handle primitive types
            if (!string.IsNullOrEmpty(propertySchema.Type))
            {
                return propertySchema.Type;
            }
            
            // Schemas with no type, no reference, no properties and no composition are generic objects
            if (propertySchema.Type == null && propertySchema.Reference == null && 
                (propertySchema.Properties == null || propertySchema.Properties.Count == 0) &&
                (propertySchema.OneOf == null || propertySchema.OneOf.Count == 0) &&
                (propertySchema.AnyOf == null || propertySchema.AnyOf.Count == 0) &&
                (propertySchema.AllOf == null || propertySchema.AllOf.Count == 0) &&
                propertySchema.Items == null &&
                propertySchema.AdditionalProperties?.Type == null &&
                propertySchema.AdditionalProperties?.Reference == null)
            {
                // An entirely empty schema is treated as a generic object.
                return "object";
            }
            
            // Fallback
            return "object";
        }
        
        private string ProcessUnionProperty(OpenApiSchema unionSchema, string? propertyContext = null, string? parentTypeName = null)
        {
            // Determine union kind
            UnionKind unionType;
            IList<OpenApiSchema> unionSchemas;
            
            // The precedence oneOf, then anyOf, then allOf matches ExtractUnionTypeName, so the
            // kind and the name always come from the same list.
            if (unionSchema.OneOf?.Count > 0)
            {
                unionType = UnionKind.OneOf;
                unionSchemas = unionSchema.OneOf;
            }
            else if (unionSchema.AnyOf?.Count > 0)
            {
                unionType = UnionKind.AnyOf;
                unionSchemas = unionSchema.AnyOf;
            }
            else if (unionSchema.AllOf?.Count > 0)
            {
                unionType = UnionKind.AllOf;
                unionSchemas = unionSchema.AllOf;
            }
            else
            {
                throw new NotSupportedException("Union schema must have OneOf, AnyOf, or AllOf composition");
            }
            
            // Handle special cases that should be references rather than new types
            if (unionType == UnionKind.OneOf || unionType == UnionKind.AnyOf)
            {
                // A single schema is treated as a single type, not a union
                if (unionSchemas.Count == 1)
                {
                    var singleSchema = unionSchemas[0];
                    return ExtractNestedMemberTypeName(singleSchema);
                }
            }
            
            // Handle nullable patterns - check both oneOf and anyOf
            if (unionType == UnionKind.AnyOf || unionType == UnionKind.OneOf)
            {
                // A reference paired with an empty object that has no additionalProperties is read
                // as a nullable reference. It resolves to the reference itself, and no union is
                // registered.
                if (unionSchemas.Count == 2)
                {
                    OpenApiSchema? referenceSchema = null;
                    bool hasNullable = false;
                    
                    foreach (var schema in unionSchemas)
                    {
                        if (schema.Reference != null)
                        {
                            referenceSchema = schema;
                        }
                        else if (schema.Type == "object")
                        {
                            // Empty object in anyOf/oneOf indicates nullable pattern
                            if (schema.Properties == null || schema.Properties.Count == 0)
                            {
                                if (schema.AdditionalProperties == null) // Not a dictionary
                                {
                                    hasNullable = true;
                                }
                            }
                        }
                    }
                    
                    if (referenceSchema != null && hasNullable)
                    {
                        // Nullable reference pattern - return the reference itself
                        return referenceSchema.Reference!.ReferenceV3 
                            ?? schemaUtility.PrepareReferenceTypeName(referenceSchema.Reference.Type, referenceSchema.Reference.Id);
                    }
                }
            }
            
            // The name depends only on the schema and the context, so it is computed before the
            // members. A second union with the same name is answered from the registry without
            // building its members again.
            var unionTypeName = ExtractUnionTypeName(unionSchema, propertyContext, parentTypeName);
            
            // Check if this union type was already generated
            try
            {
                // GetType signals absence by throwing KeyNotFoundException. That exception is the
                // "not yet registered" path here and at the other registry lookups.
                typeRegistry.Get(unionTypeName);
                return unionTypeName; // Reuse existing union type
            }
            catch (KeyNotFoundException)
            {
                // Union type doesn't exist, continue to create it
            }
            
            // Extract member types from union schemas
            var memberTypes = new List<string>();
            foreach (var schema in unionSchemas)
            {
                var memberType = ExtractNestedMemberTypeName(schema);
                // Members that resolve to an empty name are dropped, so the member list can be
                // shorter than the composition.
                if (!string.IsNullOrEmpty(memberType))
                {
                    memberTypes.Add(memberType);
                }
            }
            
            var unionBody = new UnionDetails
            {
                MemberTypes = memberTypes,
                Kind = unionType,
                Nullable = unionSchema.Nullable,
                Description = unionSchema.Description,
                DefaultValue = unionSchema.Default == null ? null : ValueText(unionSchema.Default)
            };
            
            // Store the union type as its own type element
            var unionTypeElement = new SchemaNode
            {
                Name = NameFormatter.ExtractTypeNameFromReference(unionTypeName),
                Key = unionTypeName,
                Kind = SchemaKind.Union,
                Union = unionBody
            };
            // The parent name may be null when the union comes from a nested member.
            unionTypeElement.ParentTypeName(parentTypeName);
            
            // Register the union type directly so it can be resolved later
            typeRegistry.Register(unionTypeName, unionTypeElement, unionSchema);
            
            return unionTypeName;
        }
        
        private string ExtractUnionTypeName(OpenApiSchema schema, string? propertyContext = null, string? parentTypeName = null)
        {
            // Build a meaningful union name from the member types
            var memberNames = new List<string>();
            IList<OpenApiSchema>? unionSchemas = null;
            // Stays empty when there is no composition, so the fallback name is just "Type".
            string compositionType = "";
            
            if (schema.OneOf?.Count > 0)
            {
                unionSchemas = schema.OneOf;
                compositionType = "OneOf";
            }
            else if (schema.AnyOf?.Count > 0) 
            {
                unionSchemas = schema.AnyOf;
                compositionType = "AnyOf";
            }
            else if (schema.AllOf?.Count > 0)
            {
                unionSchemas = schema.AllOf;
                compositionType = "AllOf";
            }
            
            // Extract names from union schemas
            if (unionSchemas != null)
            {
                foreach (var unionSchema in unionSchemas)
                {
                    var typeName = ExtractNestedMemberTypeName(unionSchema);
                    if (!string.IsNullOrEmpty(typeName))
                    {
                        var cleanName = schemaUtility.CapitalizeFirstLetter(typeName);
                        memberNames.Add(cleanName);
                    }
                }
            }
            
            // Generate descriptive name based on composition type and context
            if (!string.IsNullOrEmpty(propertyContext))
            {
                // A property context wins over member names, after the parent's name. For example,
                // "pet" under "Owner" with oneOf gives "OwnerPetOneOf", so unions built from the
                // same property name under different parents get names of their own.
                return schemaUtility.CapitalizeFirstLetter(parentTypeName ?? "") + schemaUtility.CapitalizeFirstLetter(propertyContext) + compositionType;
            }
            
            // For example, Cat and Dog give "CatOrDog".
            if (memberNames.Count == 2)
            {
                // Two-type named union: TypeAOrTypeB
                return memberNames[0] + "Or" + memberNames[1];
            }
            
            // For example, Cat, Dog and Bird under oneOf give "OneOfCat". Only the first member is
            // used, so different unions can share a name.
            if (memberNames.Count > 2)
            {
                // Multi-type named union: CompositionTypeFirstType
                return compositionType + memberNames[0];
            }
            
            // Default fallback
            return compositionType + "Type";
        }
        
        private string ExtractNestedMemberTypeName(OpenApiSchema schema)
        {
            // Handles members within unions without re-entering the full property type resolution
            
            // Handle references first
            if (schema.Reference != null)
            {
                var refId = schema.Reference.Id;
                if (!string.IsNullOrEmpty(refId))
                {
                    // Union members keep the full "#/components/schemas/Id" form rather than a
                    // bare name. This holds both for member lists and for the single-member and
                    // nullable shortcuts.
                    return "#/components/schemas/" + refId;
                }
            }
            
            // Handle primitive types
            if (!string.IsNullOrEmpty(schema.Type) && IsPrimitiveType(schema.Type))
            {
                return schema.Type;
            }
            
            // Handle array schemas within unions
            if (schema.Type == "array" && schema.Items != null)
            {
                // The item type joins the fixed context, so an inline array of strings is named
                // "InlineMemberStringArray" and one of Cat "InlineMemberCatArray".
                var itemTypeName = NameFormatter.ExtractTypeNameFromReference(GetPropertyTypeName(schema.Items, null, null));
                var arrayTypeName = ExtractArrayTypeName(schema, "InlineMember" + schemaUtility.CapitalizeFirstLetter(itemTypeName));
                CreateArrayType(arrayTypeName, schema);
                return arrayTypeName;
            }
            
            // Handle nested objects
            if (schema.Type == "object" || (schema.Properties?.Count > 0))
            {
                // The fixed context gives names such as "UnionMemberWithName" or
                // "UnionMemberObject", so untitled inline members of the same shape share a name.
                // CreateNestedObjectType keeps the first one registered.
                var nestedName = GenerateInlineTypeName(schema, "UnionMember");
                
                // Register the nested type directly without going through union processing
                CreateNestedObjectType(nestedName, schema);
                
                return nestedName;
            }
            
            // Handle nested composition schemas (OneOf, AnyOf, AllOf)
            if (schema.OneOf?.Count > 0 || schema.AnyOf?.Count > 0 || schema.AllOf?.Count > 0)
            {
                // Every nested composition gets the fixed context "NestedMember", so its name is
                // "NestedMemberOneOf", "NestedMemberAnyOf" or "NestedMemberAllOf". After the first
                // one is registered, later nested compositions of the same kind resolve to that
                // type.
                return ProcessUnionProperty(schema, propertyContext: "NestedMember");
            }
            
            // Handle empty schemas (no type, no properties) as generic objects
            if (schema != null && schema.Type == null && schema.Reference == null && 
                !(schema.Properties?.Count > 0) && !(schema.OneOf?.Count > 0) && 
                !(schema.AnyOf?.Count > 0) && !(schema.AllOf?.Count > 0))
            {
                return "object";
            }
            
            // Final fallback
            return "any";
        }
        
        private bool IsPrimitiveType(string type)
        {
            return type == "string" || type == "number" || type == "integer" || type == "boolean";
        }
        
        private string ExtractArrayTypeName(OpenApiSchema arraySchema, string? propertyContext = null)
        {
            if (string.IsNullOrEmpty(propertyContext))
            {
                // Every caller without a context shares the name "InlineArray".
                return "InlineArray"; // Fallback when no context provided
            }

            // Generate array type name based on property context
            return schemaUtility.CapitalizeFirstLetter(propertyContext) + "Array";
        }

        /// <summary>
        /// Creates an array type with the specified name and registers it, unless it already exists
        /// </summary>
        private void CreateArrayType(string typeName, OpenApiSchema arraySchema)
        {
            if (typeRegistry.GetAll().ContainsKey(typeName))
                return;

            string itemTypeName;
            if (arraySchema.Items != null)
            {
                itemTypeName = GetPropertyTypeName(arraySchema.Items, null, null);
            }
            else
            {
                // An array member without items aborts generation rather than defaulting to
                // object.
                throw new InvalidOperationException("Array type '" + typeName + "' has no items schema. Cannot determine array element type.");
            }
            
            var arrayDetails = new ArrayDetails
            {
                ItemTypeName = itemTypeName,
                Nullable = arraySchema.Nullable,
                MinItems = arraySchema.MinItems,
                MaxItems = arraySchema.MaxItems,
                UniqueItems = arraySchema.UniqueItems,
                DefaultValue = ConvertDefaultValue(arraySchema.Default)
            };
            
            var arrayNode = new SchemaNode
            {
                Name = NameFormatter.ExtractTypeNameFromReference(typeName),
                Key = typeName,
                Kind = SchemaKind.Array,
                Array = arrayDetails
            };
            
            typeRegistry.Register(typeName, arrayNode, arraySchema);
        }

        /// <summary>
        /// Generates a name for an inline object type from its title, shape or properties
        /// </summary>
        private string GenerateInlineTypeName(OpenApiSchema schema, string? context = null)
        {
            if (!string.IsNullOrEmpty(schema.Title))
            {
                return NameFormatter.ExtractTypeNameFromReference("#/components/schemas/" + schema.Title);
            }

            // Names are chosen in a fixed order: title, then dictionary shape (no properties of its
            // own), then property set. An object that has both a title and properties is named by
            // its title.
            if ((schema.AdditionalPropertiesAllowed || schema.AdditionalProperties != null) && !(schema.Properties?.Count > 0))
            {
                if (schema.AdditionalProperties != null)
                {
                    // The result is discarded. The call is made so that any array, object or enum
                    // types reachable through additionalProperties get registered.
                    GetPropertyTypeName(schema.AdditionalProperties, null, null);
                }
                return (context ?? "Inline") + "Dictionary";
            }

            if (schema.Properties?.Count > 0)
            {
                // With no context, a schema with "id" and "name" becomes "InlineEntity". The
                // context is not capitalised here, so "address" gives "addressEntity".
                if (schema.Properties.ContainsKey("id") && schema.Properties.ContainsKey("name"))
                {
                    return (context ?? "Inline") + "Entity";
                }
                if (schema.Properties.ContainsKey("error") || schema.Properties.ContainsKey("message"))
                {
                    return (context ?? "Inline") + "Error";
                }
                // The first property follows the order of the Properties dictionary. For example,
                // context "address" with first property "street" gives "addressWithStreet".
                var firstProperty = schema.Properties.First();
                var firstPropertyName = schemaUtility.CapitalizeFirstLetter(firstProperty.Key);
                return (context ?? "Inline") + "With" + firstPropertyName;
            }

            return (context ?? "Inline") + "Object";
        }

        /// <summary>
        /// Creates a nested object type and registers it, unless it already exists
        /// </summary>
        private void CreateNestedObjectType(string typeName, OpenApiSchema objectSchema)
        {
            // Check if type already exists
            try
            {
                typeRegistry.Get(typeName);
                return;
            }
            catch (KeyNotFoundException)
            {
            }

            // The properties are built before the type is registered. A self-referencing inline
            // object can therefore recurse back here before registration.
            var objectDefinition = BuildObjectDefinition(objectSchema,
                BuildEnhancedProperties(objectSchema, typeName, null),
                objectSchema.Required?.ToList() ?? new List<string>());

            var nestedObject = new SchemaNode
            {
                Name = NameFormatter.ExtractTypeNameFromReference(typeName),
                Key = typeName,
                Kind = SchemaKind.Object,
                Object = objectDefinition
            };

            // Registration happens after every nested property type has been resolved and
            // registered.
            typeRegistry.Register(typeName, nestedObject, objectSchema);
        }

        /// <summary>
        /// The object-level part of an object type: the given properties and required names, and
        /// the schema's additional-properties, size, default, nullable and discriminator settings.
        /// </summary>
        protected ObjectDefinition BuildObjectDefinition(OpenApiSchema schema, Dictionary<string, PropertyDefinition> properties, List<string> required)
        {
            return new ObjectDefinition
            {
                Properties = properties,
                Required = required,
                AdditionalPropertiesAllowed = GetAdditionalPropertiesAllowed(schema),
                AdditionalPropertiesType = GetAdditionalPropertiesTypeName(schema),
                MinProperties = schema.MinProperties,
                MaxProperties = schema.MaxProperties,
                DefaultValue = ConvertDefaultValue(schema.Default),
                Nullable = schema.Nullable,
                Discriminator = BuildDiscriminator(schema)
            };
        }

        /// <summary>
        /// Whether additional properties are allowed for the schema
        /// </summary>
        protected bool? GetAdditionalPropertiesAllowed(OpenApiSchema schema)
        {
            if (schema.AdditionalProperties == null)
            {
                // Without an additionalProperties schema, the schema's own flag decides.
                return schema.AdditionalPropertiesAllowed;
            }
            // An explicit additionalProperties schema always allows them
            return true;
        }

        /// <summary>
        /// Get the type name from additional properties schema
        /// </summary>
        protected string? GetAdditionalPropertiesTypeName(OpenApiSchema property)
        {
            // When the flag is off, no additional-properties type is reported, even if an
            // additionalProperties schema is present.
            if (!property.AdditionalPropertiesAllowed)
                return null;

            // Allow unlimited additional properties (any type)
            if (property.AdditionalProperties == null && property.AdditionalPropertiesAllowed)
                return "object";

            // Type-constrained additional properties
            if (property.AdditionalProperties != null)
            {
                return GetPropertyTypeName(property.AdditionalProperties, null, null);
            }

            return null;
        }
        
        /// <summary>
        /// Builds an array type definition, recursively creating inner array types for multi-dimensional arrays
        /// </summary>
        protected SchemaNode BuildArrayTypeDefinition(string typeName, OpenApiSchema arraySchema)
        {
            string innerTypeName;
            string? dictionaryValueType = null;
            
            // Handle arrays of arrays recursively
            if (arraySchema.Items?.Type == "array")
            {
                // Create the inner array type first
                var innerCanonicalName = typeName + "_Inner";
                var innerArrayType = BuildArrayTypeDefinition(innerCanonicalName, arraySchema.Items);
                
                try 
                {
                    typeRegistry.Get(innerCanonicalName);
                }
                catch (KeyNotFoundException)
                {
                    typeRegistry.Register(innerCanonicalName, innerArrayType, arraySchema.Items);
                }
                
                innerTypeName = innerCanonicalName;
            }
            else
            {
                // Pass the typeName as context and parent for anonymous type naming
                innerTypeName = arraySchema.Items == null ? "object" : GetPropertyTypeName(arraySchema.Items, typeName + "Item", typeName);
                
                // Arrays of dictionaries keep "dictionary" and record the value type
                if (innerTypeName == "dictionary" && arraySchema.Items?.AdditionalProperties != null)
                {
                    // The "Value" suffix is part of the context used to name any inline types
                    // inside the dictionary value.
                    dictionaryValueType = GetPropertyTypeName(arraySchema.Items.AdditionalProperties, typeName + "Value", typeName);
                }
                else if (string.IsNullOrEmpty(innerTypeName))
                {
                    // Missing or malformed items give "object", so ArrayDetails never carries an
                    // empty item type.
                    innerTypeName = "object"; // Default type for malformed items
                }
            }
            
            var arrayType = new SchemaNode
            {
                Name = NameFormatter.ExtractTypeNameFromReference(typeName),
                Key = typeName,
                Kind = SchemaKind.Array
            };
            
            var arrayDetails = new ArrayDetails
            {
                ItemTypeName = innerTypeName,
                DictionaryValueTypeName = dictionaryValueType,
                Nullable = arraySchema.Nullable,
                MinItems = arraySchema.MinItems,
                MaxItems = arraySchema.MaxItems,
                UniqueItems = arraySchema.UniqueItems
            };
            arrayType.Array = arrayDetails;
            
            return arrayType;
        }

        /// <summary>
        /// Converts an OpenAPI value to an object: objects as is, other values as text
        /// </summary>
        protected object? ConvertDefaultValue(Microsoft.OpenApi.Any.IOpenApiAny? value)
        {
            // Objects are kept as structures, and every other value becomes text.
            if (value == null) return null;
            
            if (value is Microsoft.OpenApi.Any.OpenApiObject objValue)
            {
                return objValue;
            }
            
            return ValueText(value);
        }

        /// <summary>
        /// Converts an OpenAPI value to an object: objects as is, other values as text
        /// </summary>
        protected object? ConvertExampleValue(Microsoft.OpenApi.Any.IOpenApiAny? value)
        {
            if (value == null) return null;
            
            if (value is Microsoft.OpenApi.Any.OpenApiObject objValue)
            {
                return objValue;
            }
            
            return ValueText(value);
        }

        /// <summary>
        /// The text of an OpenAPI value: strings as they are, numbers in the invariant culture,
        /// booleans as "true" or "false", dates as "2020-01-02", null as "null"; any other value
        /// gives its ToString text.
        /// </summary>
        internal static string ValueText(Microsoft.OpenApi.Any.IOpenApiAny value)
        {
            return value switch
            {
                Microsoft.OpenApi.Any.OpenApiPrimitive<string> text => text.Value,
                Microsoft.OpenApi.Any.OpenApiInteger number => number.Value.ToString(CultureInfo.InvariantCulture),
                Microsoft.OpenApi.Any.OpenApiLong number => number.Value.ToString(CultureInfo.InvariantCulture),
                Microsoft.OpenApi.Any.OpenApiFloat number => number.Value.ToString(CultureInfo.InvariantCulture),
                Microsoft.OpenApi.Any.OpenApiDouble number => number.Value.ToString(CultureInfo.InvariantCulture),
                Microsoft.OpenApi.Any.OpenApiBoolean flag => flag.Value ? "true" : "false",
                Microsoft.OpenApi.Any.OpenApiDate date => date.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                Microsoft.OpenApi.Any.OpenApiDateTime dateTime => dateTime.Value.ToString("o", CultureInfo.InvariantCulture),
                Microsoft.OpenApi.Any.OpenApiNull => "null",
                _ => value.ToString()!
            };
        }
        
        /// <summary>
        /// Create discriminator definition from schema
        /// </summary>
        protected DiscriminatorDefinition? BuildDiscriminator(OpenApiSchema schema)
        {
            if (schema.Discriminator == null)
                return null;

            var discriminator = new DiscriminatorDefinition
            {
                PropertyName = schema.Discriminator.PropertyName
            };
            // The mapping is always non-null, and it is empty when the schema has none.
            discriminator.Mapping(new Dictionary<string, string>());

            if (schema.Discriminator.Mapping != null)
            {
                foreach (var kvp in schema.Discriminator.Mapping)
                {
                    discriminator.Mapping()[kvp.Key] = kvp.Value;
                }
            }

            return discriminator;
        }

        /// <summary>
        /// Extract x-expandableFields from schema
        /// </summary>
        protected HashSet<string> GetExpandableFields(OpenApiSchema schema)
        {
            var expandableFields = new HashSet<string>();

            var extensions = schema.Extensions;
            if (extensions?.ContainsKey("x-expandableFields") == true)
            {
                var expandableFieldsRaw = extensions["x-expandableFields"];
                // Only string entries of an array-valued extension are kept. Any other shape gives
                // an empty set.
                if (expandableFieldsRaw is Microsoft.OpenApi.Any.OpenApiArray array)
                {
                    foreach (var item in array)
                    {
                        if (item is Microsoft.OpenApi.Any.OpenApiString stringValue)
                        {
                            expandableFields.Add(stringValue.Value);
                        }
                    }
                }
            }

            return expandableFields;
        }

        /// <summary>
        /// Create enum type name from component name and property name
        /// </summary>
        private string BuildEnumTypeName(string? componentName, string? propertyName)
        {
            if (string.IsNullOrEmpty(componentName) || string.IsNullOrEmpty(propertyName))
                return "InlineEnum";
            // Convert property name to PascalCase
            var pascalPropName = schemaUtility.ToPascalCase(propertyName);
            var capitalizedPropName = schemaUtility.CapitalizeFirstLetter(pascalPropName);
            // Concatenate component name + property name
            return componentName + capitalizedPropName;
        }

        /// <summary>
        /// Create enum type and register it, unless it already exists
        /// </summary>
        private void CreateInlineEnumType(string typeName, OpenApiSchema enumSchema)
        {
            // Check if type already exists
            if (typeRegistry.GetAll().ContainsKey(typeName))
                return;

            var enumType = DetermineEnumType(enumSchema);
            var enumValues = ExtractEnumValues(enumSchema, enumType);
            var inlineEnum = new SchemaNode
            {
                Name = NameFormatter.ExtractTypeNameFromReference(typeName),
                Key = typeName,
                Kind = SchemaKind.Enum,
                EnumDetails = new EnumDetails { Kind = enumType, Values = enumValues, Nullable = enumSchema.Nullable }
            };
            // Unlike the other types, enums are registered with no source schema.
            typeRegistry.Register(typeName, inlineEnum, null);
        }

        /// <summary>
        /// Determine enum type from OpenAPI enum values
        /// </summary>
        internal static EnumKind DetermineEnumType(OpenApiSchema enumSchema)
        {
            // A declared type is checked before the values are inspected. A "string" enum stays
            // String even if it holds numbers, and integer and number enums both map to Number.
            if (enumSchema.Type == "string" || IsStringEnum(enumSchema))
                return EnumKind.String;
            if (enumSchema.Type == "integer" || IsIntegerEnum(enumSchema))
                return EnumKind.Number;
            if (enumSchema.Type == "number" || IsNumberEnum(enumSchema))
                return EnumKind.Number;
            if (enumSchema.Type == "boolean" || IsBooleanEnum(enumSchema))
                return EnumKind.Boolean;
            return EnumKind.Mixed;
        }

        /// <summary>
        /// Extract enum values from OpenAPI enum with type conversion
        /// </summary>
        internal static List<string> ExtractEnumValues(OpenApiSchema enumSchema, EnumKind enumType)
        {
            var values = new List<string>();

            if (enumSchema.Enum == null) return values;

            foreach (var enumValue in enumSchema.Enum)
            {
                // Convert OpenAPI.Any types directly to their specific type for clean serialization
                if (enumValue is Microsoft.OpenApi.Any.OpenApiString stringVal)
                {
                    values.Add(stringVal.Value);
                }
                else if (enumValue is Microsoft.OpenApi.Any.OpenApiInteger intVal)
                {
                    // The invariant culture keeps a minus sign that Java reads under any culture.
                    values.Add(intVal.Value.ToString(CultureInfo.InvariantCulture));
                }
                else if (enumValue is Microsoft.OpenApi.Any.OpenApiDouble doubleVal)
                {
                    // The invariant culture keeps "1.5" from being written as "1,5" under other
                    // cultures.
                    values.Add(doubleVal.Value.ToString(CultureInfo.InvariantCulture));
                }
                else if (enumValue is Microsoft.OpenApi.Any.OpenApiFloat floatVal)
                {
                    values.Add(floatVal.Value.ToString(CultureInfo.InvariantCulture));
                }
                else if (enumValue is Microsoft.OpenApi.Any.OpenApiBoolean boolVal)
                {
                    // Boolean.ToString gives "True" or "False", so the result is lowered to "true"
                    // or "false".
                    values.Add(boolVal.Value.ToString().ToLowerInvariant());
                }
                else
                {
                    // Other value kinds, such as dates, give their text. A null entry becomes the
                    // literal "null".
                    values.Add(enumValue == null ? "null" : ValueText(enumValue));
                }
            }

            return values;
        }

        private static bool IsStringEnum(OpenApiSchema schema)
        {
            // An empty or missing enum list matches no kind, so DetermineEnumType falls through to
            // the declared type or to Mixed.
            if (schema.Enum == null || schema.Enum.Count == 0) return false;
            foreach (var enumValue in schema.Enum)
            {
                if (!(enumValue is Microsoft.OpenApi.Any.OpenApiString)) return false;
            }
            return true;
        }

        private static bool IsIntegerEnum(OpenApiSchema schema)
        {
            if (schema.Enum == null || schema.Enum.Count == 0) return false;
            foreach (var enumValue in schema.Enum)
            {
                if (!(enumValue is Microsoft.OpenApi.Any.OpenApiInteger)) return false;
            }
            return true;
        }

        private static bool IsNumberEnum(OpenApiSchema schema)
        {
            if (schema.Enum == null || schema.Enum.Count == 0) return false;
            foreach (var enumValue in schema.Enum)
            {
                // Double and float values may be mixed and still count as a number enum. An
                // integer among them makes the check fail.
                if (!(enumValue is Microsoft.OpenApi.Any.OpenApiDouble) && !(enumValue is Microsoft.OpenApi.Any.OpenApiFloat))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsBooleanEnum(OpenApiSchema schema)
        {
            if (schema.Enum == null || schema.Enum.Count == 0) return false;
            foreach (var enumValue in schema.Enum)
            {
                if (!(enumValue is Microsoft.OpenApi.Any.OpenApiBoolean)) return false;
            }
            return true;
        }
    }
}
