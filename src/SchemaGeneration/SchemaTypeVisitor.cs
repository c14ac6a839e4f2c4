/*
 * Turns OpenAPI object schemas into SchemaNode entries in a shared TypeRegistry. Visit skips
 * schemas with oneOf or anyOf members and any schema the kind resolver does not class as an
 * object. Each remaining schema becomes either a plain object node or, when allOf is present, an
 * object node that also records its referenced allOf base types. Property extraction resolves each
 * property's type through ExtractPropertyTypeName, which recursively names and registers inline
 * arrays, objects and unions as it goes. Derived types are looked up in the registry by name
 * before they are built and are reused if found, so a name decides a type's identity.
 */
using App.Setup;
using Facades;
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SchemaGeneration
{
	internal class SchemaTypeVisitor : ISchemaVisitor
	{
		private readonly TypeRegistry typeRegistry;
		private readonly ISchemaKindResolver typeKindDetermination;
		private readonly ITypeNameResolver schemaUtility;

		public SchemaTypeVisitor(TypeRegistry typeRegistry,
										 ISchemaKindResolver typeKindDetermination,
										 ITypeNameResolver schemaUtility)
		{
			this.typeRegistry = typeRegistry ?? throw new ArgumentNullException(nameof(typeRegistry));
			this.typeKindDetermination = typeKindDetermination ?? throw new ArgumentNullException(nameof(typeKindDetermination));
			this.schemaUtility = schemaUtility ?? throw new ArgumentNullException(nameof(schemaUtility));
		}

		public void Visit(string schemaPath, OpenApiSchema schema)
		{
			// Schemas with oneOf or anyOf are not handled by this visitor; because of this return,
			// IsCompositionType below can only be true through allOf.
			if (schema.OneOf?.Count > 0 || schema.AnyOf?.Count > 0)
				return;

			var schemaKind = this.typeKindDetermination.DetermineSchemaKind(schema);

			if (schemaKind != SchemaKind.Object)
				return;

			if (IsCompositionType(schema))
				this.ProcessAsComposition(schemaPath, schema);
			else
				this.ProcessAsComplexType(schemaPath, schema);
		}

		/// <summary>
		/// A path under #/components/schemas/ is named from the path itself. Any other path uses
		/// the schema title, placed under that prefix, when one is set: a schema at an inline path
		/// with title Pet is named as if it were #/components/schemas/Pet. Without a title the path
		/// is used.
		/// </summary>
		private string DetermineTypeName(string schemaPath, OpenApiSchema schema)
		{
			if (schemaPath.StartsWith("#/components/schemas/webhooks_"))
				return NameFormatter.ExtractTypeNameFromReference(schemaPath);

			if (schemaPath.StartsWith("#/components/schemas/"))
				return NameFormatter.ExtractTypeNameFromReference(schemaPath);

			if (string.IsNullOrEmpty(schema.Title))
				return NameFormatter.ExtractTypeNameFromReference(schemaPath);

			return NameFormatter.ExtractTypeNameFromReference("#/components/schemas/" + schema.Title);
		}

		private void ProcessAsComplexType(string schemaPath, OpenApiSchema schema)
		{
			var typeName = DetermineTypeName(schemaPath, schema);
			// Properties listed in the schema's x-expandableFields extension are flagged as
			// expandable.
			var expandableFields = ExtractExpandableFields(schema);
			// typeName is passed as the parent name for inline types. For example, a oneOf
			// property status of Order with two primitive members becomes the registered union
			// OrderStatusOneOf.
			var properties = ExtractProperties(schema, typeName, expandableFields);

			var objectDefinition = new ObjectDefinition
			{
				Properties = properties,
				Required = schema.Required?.ToList() ?? new List<string>(),
				AdditionalPropertiesAllowed = ExtractAdditionalProperties(schema),
				AdditionalPropertiesType = ExtractAdditionalPropertiesTypeName(schema),
				MinProperties = schema.MinProperties,
				MaxProperties = schema.MaxProperties,
				DefaultValue = ExtractDefaultValue(schema.Default),
				Nullable = schema.Nullable,
				Discriminator = ExtractDiscriminator(schema)
			};

			var typeDefinition = new SchemaNode
			{
				Name = typeName,
				Key = schemaPath
			};
			
			typeDefinition.Kind = SchemaKind.Object;
			typeDefinition.Object = objectDefinition;

			// The node is registered under its schema path together with the source schema,
			// without first checking for an existing entry.
			this.typeRegistry.Register(schemaPath, typeDefinition, schema);
		}

		private void ProcessAsComposition(string schemaPath, OpenApiSchema schema)
		{
			this.ExtractReferencesFromComposition(schema);

			var typeName = DetermineTypeName(schemaPath, schema);
			var expandableFields = ExtractExpandableFields(schema);
			var properties = ExtractProperties(schema, typeName, expandableFields);
			var allOfBaseTypes = new List<string>();

			if (schema.AllOf != null)
			{
				foreach (var component in schema.AllOf)
				{
					// Referenced allOf members become base type names, using ReferenceV3 when
					// present and otherwise a name built from the reference type and id.
					if (component.Reference != null)
					{
						var refTypeName = component.Reference.ReferenceV3 ?? this.schemaUtility.PrepareReferenceTypeName(component.Reference.Type, component.Reference.Id);
						allOfBaseTypes.Add(refTypeName);
					}
					else if (component.Properties != null)
					{
						// Inline allOf members with properties are merged into the object's own
						// property map. A name that is already present, from the schema itself or
						// from an earlier member, keeps its first definition.
						var componentProps = ExtractProperties(component, typeName, expandableFields);
						foreach (var prop in componentProps)
						{
							if (!properties.ContainsKey(prop.Key))
								properties[prop.Key] = prop.Value;
						}
					}
				}
			}

			// Required comes only from the outer schema, although merged properties carry
			// IsRequired from their own member's required list.
			var objectDefinition = new ObjectDefinition
			{
				Properties = properties,
				Required = schema.Required?.ToList() ?? new List<string>(),
				AdditionalPropertiesAllowed = ExtractAdditionalProperties(schema),
				AdditionalPropertiesType = ExtractAdditionalPropertiesTypeName(schema),
				MinProperties = schema.MinProperties,
				MaxProperties = schema.MaxProperties,
				DefaultValue = ExtractDefaultValue(schema.Default),
				Nullable = schema.Nullable,
				Discriminator = ExtractDiscriminator(schema)
			};

			var typeDefinition = new SchemaNode
			{
				Name = typeName,
				Key = schemaPath
			};
			
			typeDefinition.Kind = SchemaKind.Object;
			typeDefinition.Object = objectDefinition;
			// The composition records only the referenced base types: inline members were merged
			// as properties above, and members with neither a reference nor properties contribute
			// nothing.
			typeDefinition.Composition = new UnionDetails { Kind = UnionKind.AllOf, MemberTypes = allOfBaseTypes };

			this.typeRegistry.Register(schemaPath, typeDefinition, schema);
		}

		/// <summary>
		/// OneOf and anyOf are checked as well, although Visit has already returned for those.
		/// </summary>
		private bool IsCompositionType(OpenApiSchema schema)
		{
			return schema.AllOf?.Count > 0 ||
				   schema.OneOf?.Count > 0 ||
				   schema.AnyOf?.Count > 0;
		}

		/// <summary>
		/// Builds an array node for the given name but does not register it; the caller registers
		/// the returned node. Only inner arrays are registered here, each getting one more _Inner
		/// suffix. For a property rows of Matrix holding integers three arrays deep, the node
		/// Matrix_rows_NestedArray has items Matrix_rows_NestedArray_Inner, whose items are
		/// integer.
		/// </summary>
		private SchemaNode ProcessArrayType(string name, OpenApiSchema schema)
		{
			string itemType;

			if (schema.Items?.Type == "array")
			{
				var innerArrayName = name + "_Inner";
				var innerArrayNode = this.ProcessArrayType(innerArrayName, schema.Items);
				
				// Registry lookups throw KeyNotFoundException for an unknown name; catching it is
				// how this code registers a node only once under a given name.
				try
				{
					this.typeRegistry.Get(innerArrayName);
				}
				catch (KeyNotFoundException)
				{
					this.typeRegistry.Register(innerArrayName, innerArrayNode, schema.Items);
				}
				
				itemType = innerArrayName;
			}
			else if (schema.Items?.Type == "object" && schema.Items.AdditionalProperties != null)
			{
				if (schema.Items.Properties == null || schema.Items.Properties.Count == 0)
				{
					itemType = "dictionary";
				}
				else
				{
					// Item names end in Item, so an inline object item with properties resolves to
					// plain object rather than a named type. For example, name
					// Order_lines_NestedArray looks up Order_lines_NestedArrayItem.
					itemType = ExtractPropertyTypeName(schema.Items, name + "Item", name);
				}
			}
			else
			{
				itemType = ExtractPropertyTypeName(schema.Items, name + "Item", name);
			}

			var arrayType = new SchemaNode
			{
				Name = NameFormatter.ExtractTypeNameFromReference(name),
				Key = name
			};
			
			arrayType.Kind = SchemaKind.Array;

			// When the items are dictionaries, their value type is resolved from the items'
			// additionalProperties, using a DictValue name suffix.
			var arrayDetails = new ArrayDetails
			{
				ItemTypeName = itemType,
				Nullable = schema.Nullable,
				MinItems = schema.MinItems,
				MaxItems = schema.MaxItems,
				UniqueItems = schema.UniqueItems,
				DictionaryValueTypeName = itemType == "dictionary" && schema.Items?.AdditionalProperties != null
					? ExtractPropertyTypeName(schema.Items.AdditionalProperties, name + "DictValue", name)
					: null
			};

			arrayType.Array = arrayDetails;
			return arrayType;
		}

		/// <summary>
		/// Returns an empty map when the schema has no properties. Each property gets flags from
		/// the schema's required list and the expandable set, plus its own nullable, default,
		/// description and format. It then takes one of three shapes: an array (IsArray with
		/// ArrayItemType), a dictionary (IsDictionary with ValueType and a null TypeName), or a
		/// plain TypeName. Resolving names may register further types as a side effect.
		/// </summary>
		private Dictionary<string, PropertyDefinition> ExtractProperties(OpenApiSchema schema, string? parentTypeName = null, HashSet<string>? expandableFields = null)
		{
			var propertyDefinitions = new Dictionary<string, PropertyDefinition>();

			if (schema.Properties == null)
				return propertyDefinitions;

			foreach (var prop in schema.Properties)
			{
				var definition = new PropertyDefinition();
				var propertyName = prop.Key;
				var propertySchema = prop.Value;
				var isRequired = schema.Required?.Contains(propertyName) ?? false;
				var isExpandable = expandableFields?.Contains(propertyName) ?? false;

				definition.IsRequired(isRequired);
				definition.IsNullable(propertySchema.Nullable);
				definition.IsExpandable(isExpandable);
				definition.DefaultValue(ExtractDefaultValue(propertySchema.Default));
				definition.Description(propertySchema.Description);
				definition.Format(propertySchema.Format);

				// Only inline arrays take this branch. A $ref to an array schema goes to the else
				// branch and keeps the reference as its TypeName.
				if (propertySchema.Type == "array" && propertySchema.Reference == null)
				{
					definition.IsArray(true);
					definition.TypeName(null);

					if (propertySchema.Items != null)
					{
						// The item is resolved under the property name plus Item; for example,
						// property tags is looked up as tagsItem.
						var itemTypeName = ExtractPropertyTypeName(propertySchema.Items, propertyName + "Item", parentTypeName);

						if (propertySchema.Items != null && propertySchema.Items.Type == "array")
						{
							// For example, property rows of Matrix gives Matrix_rows_NestedArray.
							// If that name is already registered, the existing node is kept and
							// the one just built is discarded.
							var arrayName = parentTypeName + "_" + propertyName + "_NestedArray";
							var innerArrayNode = this.ProcessArrayType(arrayName, propertySchema.Items);
							
							try
							{
								this.typeRegistry.Get(arrayName);
							}
							catch (KeyNotFoundException)
							{
								this.typeRegistry.Register(arrayName, innerArrayNode, propertySchema.Items);
							}
							
							definition.ArrayItemType(arrayName);
						}
						else if (itemTypeName == "array")
						{
							definition.ArrayItemType("object");
						}
						else if (string.IsNullOrEmpty(itemTypeName))
						{
							definition.ArrayItemType("object");
						}
						else if (itemTypeName == "dictionary" && propertySchema.Items != null && propertySchema.Items.Type == "object" && propertySchema.Items.AdditionalProperties != null)
						{
							definition.ValueType(ExtractPropertyTypeName(propertySchema.Items.AdditionalProperties, propertyName + "Value", parentTypeName));
							definition.ArrayItemType("dictionary");
						}
						else
						{
							definition.ArrayItemType(itemTypeName);
						}
					}
					else
					{
						definition.ArrayItemType("object");
					}

					// Ensures each array property ends with a non-empty item type, falling back to
					// object.
					if (string.IsNullOrEmpty(definition.ArrayItemType()))
						definition.ArrayItemType("object");
				}
				else
				{
					// An empty type name is rejected at once, so no non-array property leaves this
					// branch untyped.
					var propertyTypeName = ExtractPropertyTypeName(propertySchema, propertyName, parentTypeName);
					definition.TypeName(propertyTypeName);
					
					if (string.IsNullOrEmpty(definition.TypeName()))
						throw new InvalidOperationException($"Property '{propertyName}' in '{parentTypeName}' has null/empty TypeName. Could not determine property type from schema.");
					
					definition.IsArray(false);
					definition.ArrayItemType(null);

					// A referenced schema whose type is array keeps the reference name in TypeName
					// but is still flagged as an array.
					if (propertySchema.Reference != null && propertySchema.Type == "array")
						definition.IsArray(true);
				}

				// An inline object with additionalProperties and a null property map becomes a
				// dictionary, replacing the dictionary TypeName set above. For example, {type:
				// object, additionalProperties: {type: integer}} gives ValueType integer.
				if (propertySchema.Type == "object" && 
					propertySchema.AdditionalProperties != null &&
					propertySchema.Properties == null &&
					propertySchema.Reference == null)
				{
					definition.IsDictionary(true);
					definition.TypeName(null);
					definition.ValueType(ExtractPropertyTypeName(propertySchema.AdditionalProperties, propertyName + "Value", parentTypeName));
				}
				else if (definition.TypeName() == "dictionary")
				{
					definition.IsDictionary(true);

					if (propertySchema.AdditionalProperties != null)
					{
						definition.ValueType(ExtractPropertyTypeName(propertySchema.AdditionalProperties, propertyName + "Value", parentTypeName));
					}
					else if (propertySchema.AllOf?.Count > 0)
					{
						foreach (var allOfSchema in propertySchema.AllOf)
						{
							if (allOfSchema.AdditionalProperties != null)
							{
								definition.ValueType(ExtractPropertyTypeName(allOfSchema.AdditionalProperties, propertyName + "Value", parentTypeName));
								break;
							}
						}
						
						if (string.IsNullOrEmpty(definition.ValueType()))
							definition.ValueType("object");
					}
					else
					{
						definition.ValueType("object");
					}
				}
				else
				{
					// Arrays of dictionaries keep the value type set above.
					definition.IsDictionary(false);
					if (definition.ArrayItemType() != "dictionary")
						definition.ValueType(null);
				}

				propertyDefinitions[propertyName] = definition;
			}

			return propertyDefinitions;
		}

		/// <summary>
		/// Resolution order matters: $ref, then oneOf or anyOf, then allOf, array, object, a
		/// non-empty type string, and finally a completely empty schema as object. Anything else
		/// throws, as does a null schema.
		/// </summary>
		private string ExtractPropertyTypeName(OpenApiSchema propertySchema, string? propertyName = null, string? parentTypeName = null)
		{
			if (propertySchema == null)
				throw new ArgumentException("Property schema cannot be null when extracting property type name");

			if (propertySchema.Reference != null)
			{
				return propertySchema.Reference.ReferenceV3 ?? this.schemaUtility.PrepareReferenceTypeName(propertySchema.Reference.Type, propertySchema.Reference.Id);
			}

			if (propertySchema.OneOf?.Count > 0 || propertySchema.AnyOf?.Count > 0)
			{
				return PrepareTypeNameFromUnionSchema(propertySchema, propertyName, parentTypeName);
			}

			if (propertySchema.AllOf?.Count > 0)
			{
				// An allOf with one referenced member resolves directly to that reference.
				if (propertySchema.AllOf.Count == 1 && propertySchema.AllOf[0].Reference != null)
				{
					return propertySchema.AllOf[0].Reference.ReferenceV3 ?? this.schemaUtility.PrepareReferenceTypeName(propertySchema.AllOf[0].Reference.Type, propertySchema.AllOf[0].Reference.Id);
				}

				// When the kind resolver classes the allOf as a union, it is named and registered
				// as one, with kind AllOf because oneOf and anyOf are empty at this point.
				var compositionKind = this.typeKindDetermination.DetermineSchemaKind(propertySchema);
				if (compositionKind == SchemaKind.Union)
				{
					return PrepareTypeNameFromUnionSchema(propertySchema, propertyName, parentTypeName);
				}

				// Otherwise the first member with a specific type wins, and dictionary or object
				// from the first non-empty member is only a fallback. For example, members [{type:
				// object, additionalProperties: {}}, {$ref: Pet}] first record dictionary, then
				// return Pet's reference. Members are resolved recursively in order, so types may
				// be registered for members that are not chosen.
				string bestTypeName = null;

				foreach (var component in propertySchema.AllOf)
				{
					var componentType = ExtractPropertyTypeName(component, propertyName, parentTypeName);
					if (!string.IsNullOrEmpty(componentType) && bestTypeName == null)
						bestTypeName = componentType;

					if (!string.IsNullOrEmpty(componentType) && componentType != "dictionary" && componentType != "object")
					{
						return componentType;
					}
				}

				if (!string.IsNullOrEmpty(bestTypeName))
					return bestTypeName;

				throw new InvalidOperationException($"No type found for allOf property '{propertyName}' in '{parentTypeName}'. AllOf composition did not produce a valid type.");
			}

			if (propertySchema.Type == "array")
			{
				// Missing parts become inline and array; for example, parent Order and property
				// lines give Order_lines_ArrayType. An existing entry is reused; otherwise the
				// node is built and registered under that name.
				var arrayName = (parentTypeName ?? "inline") + "_" + (propertyName ?? "array") + "_ArrayType";

				try
				{
					this.typeRegistry.Get(arrayName);
					return arrayName;
				}
				catch (KeyNotFoundException)
				{
					var arrayNode = ProcessArrayType(arrayName, propertySchema);
					this.typeRegistry.Register(arrayName, arrayNode, propertySchema);
					return arrayName;
				}
			}

			if (propertySchema.Type == "object" || propertySchema.Properties?.Count > 0)
			{
				if (propertySchema.AdditionalProperties != null &&
					(propertySchema.Properties == null || propertySchema.Properties.Count == 0))
				{
					return "dictionary";
				}

				// Any name ending in Item yields plain object instead of a named inline type, and
				// array item names are built with that suffix.
				if (propertyName != null && propertyName.EndsWith("Item"))
				{
					return "object";
				}

				// Inline objects are named with the property name as context, not the parent. For
				// example, property address with properties street and city becomes
				// addressWithStreet, which is registered once.
				var objectTypeName = PrepareInlineObjectName(propertySchema, propertyName);

				ProcessInlineObjectType(objectTypeName, propertySchema);
				return objectTypeName;
			}

			if (!string.IsNullOrEmpty(propertySchema.Type))
			{
				return propertySchema.Type;
			}

			// A bare schema such as {} is typed object. A schema with only additionalProperties
			// and no type reaches the throw below.
			if (propertySchema.Type == null &&
				propertySchema.Reference == null &&
				(propertySchema.Properties == null || propertySchema.Properties.Count == 0) &&
				(propertySchema.OneOf == null || propertySchema.OneOf.Count == 0) &&
				(propertySchema.AnyOf == null || propertySchema.AnyOf.Count == 0) &&
				(propertySchema.AllOf == null || propertySchema.AllOf.Count == 0) &&
				propertySchema.Items == null &&
				propertySchema.AdditionalProperties == null)
			{
				return "object";
			}

			throw new InvalidOperationException($"Cannot extract property type for '{propertyName}' in '{parentTypeName}'. Unexpected schema structure that doesn't match any known patterns.");
		}

		private string PrepareTypeNameFromUnionSchema(OpenApiSchema schema,
													string? propertyContext = null,
													string? parentTypeName = null)
		{
			UnionKind kind;
			IList<OpenApiSchema> components;

			// The kind follows the first non-empty list, in the order oneOf, anyOf, allOf.
			if (schema.OneOf?.Count > 0)
			{
				kind = UnionKind.OneOf;
				components = schema.OneOf;
			}
			else if (schema.AnyOf?.Count > 0)
			{
				kind = UnionKind.AnyOf;
				components = schema.AnyOf;
			}
			else if (schema.AllOf?.Count > 0)
			{
				kind = UnionKind.AllOf;
				components = schema.AllOf;
			}
			else
			{
				throw new NotSupportedException("Union schema must have OneOf, AnyOf, or AllOf composition");
			}

			// A single-member oneOf or anyOf is not wrapped; it resolves directly to its member's
			// name.
			if ((kind == UnionKind.OneOf || kind == UnionKind.AnyOf) && components.Count == 1)
			{
				var singleComponent = components[0];

				return PrepareTypeNameFromSchema(singleComponent);
			}

			// A two-member oneOf or anyOf that pairs a reference with an empty object (no
			// properties and no additionalProperties) collapses to the reference. For example,
			// oneOf [{$ref: Pet}, {type: object}] gives Pet's reference name.
			if ((kind == UnionKind.AnyOf || kind == UnionKind.OneOf) && components.Count == 2)
			{
				OpenApiSchema referenceComponent = null;
				var hasEmptyObject = false;

				foreach (var component in components)
				{
					if (component.Reference != null)
						referenceComponent = component;
					else if (component.Type == "object")
					{
						if ((component.Properties == null || component.Properties.Count == 0) &&
							component.AdditionalProperties == null)
						{
							hasEmptyObject = true;
						}
					}
				}

				if (referenceComponent != null && hasEmptyObject)
				{
					return referenceComponent.Reference.ReferenceV3 ?? this.schemaUtility.PrepareReferenceTypeName(referenceComponent.Reference.Type, referenceComponent.Reference.Id);
				}
			}

			// The registry is keyed by the built name, so unions sharing a name resolve to the
			// first one registered. Nested unions are all named with context NestedMember and no
			// parent, which gives names such as NestedMemberOneOf.
			var kindSpecificPath = BuildUnionTypeName(schema, propertyContext, parentTypeName);

			try
			{
				this.typeRegistry.Get(kindSpecificPath);
				return kindSpecificPath;
			}
			catch (KeyNotFoundException)
			{
			}

			// Member names are resolved again here; inline members created while building the name
			// above are found already registered and reused.
			var componentTypeNames = new List<string>();

			foreach (var component in components)
			{
				var componentTypeName = PrepareTypeNameFromSchema(component);

				if (!string.IsNullOrEmpty(componentTypeName))
					componentTypeNames.Add(componentTypeName);
			}

			var unionBody = new UnionDetails
			{
				MemberTypes = componentTypeNames,
				Kind = kind,
				Nullable = schema.Nullable,
				Description = schema.Description,
				DefaultValue = schema.Default == null ? null : SchemaTypeGeneratorBase.ValueText(schema.Default)
			};

			var unionType = new SchemaNode
			{
				Name = NameFormatter.ExtractTypeNameFromReference(kindSpecificPath),
				Key = kindSpecificPath
			};

			unionType.Kind = SchemaKind.Union;
			unionType.Union = unionBody;
			// The parent name is recorded on the node and is null when the caller gave none.
			unionType.ParentTypeName(parentTypeName);

			this.typeRegistry.Register(kindSpecificPath, unionType, schema);
			return kindSpecificPath;
		}

		/// <summary>
		/// Names a union: the parent and property context plus kind when given, for example
		/// "OrderStatusOneOf";
		/// otherwise "AOrB" for two members, the kind plus the first member for more, or the kind
		/// plus "Type".
		/// </summary>
		private string BuildUnionTypeName(OpenApiSchema schema,
											string? propertyContext = null,
											string? parentTypeName = null)
		{
			var componentTypeNames = new List<string>();
			IList<OpenApiSchema> components = null;
			var kindName = "";

			if (schema.OneOf?.Count > 0)
			{
				components = schema.OneOf;
				kindName = "OneOf";
			}
			else if (schema.AnyOf?.Count > 0)
			{
				components = schema.AnyOf;
				kindName = "AnyOf";
			}
			else if (schema.AllOf?.Count > 0)
			{
				components = schema.AllOf;
				kindName = "AllOf";
			}

			if (components != null)
			{
				foreach (var component in components)
				{
					var componentTypeName = PrepareTypeNameFromSchema(component);

					if (!string.IsNullOrEmpty(componentTypeName))
					{
						var cleanedTypeName = this.schemaUtility.CapitalizeFirstLetter(componentTypeName);
						componentTypeNames.Add(cleanedTypeName);
					}
				}
			}

			// A property context decides the name on its own, and a null parent adds nothing. For
			// example, context NestedMember with oneOf gives NestedMemberOneOf.
			if (!string.IsNullOrEmpty(propertyContext))
				return this.schemaUtility.CapitalizeFirstLetter(parentTypeName ?? "") + this.schemaUtility.CapitalizeFirstLetter(propertyContext) + kindName;

			// For example, oneOf [string, integer] without context gives StringOrInteger.
			if (componentTypeNames.Count == 2)
				return componentTypeNames[0] + "Or" + componentTypeNames[1];

			// For example, anyOf [string, integer, boolean] gives AnyOfString.
			if (componentTypeNames.Count > 2)
				return kindName + componentTypeNames[0];

			// One usable member gives a name such as OneOfType; with no composition at all,
			// kindName is empty and the result is just Type.
			return kindName + "Type";
		}

		/// <summary>
		/// Names a union member and, as a side effect, registers inline array, object and nested
		/// union members.
		/// </summary>
		private string PrepareTypeNameFromSchema(OpenApiSchema schema)
		{
			// A reference is always expressed under #/components/schemas/ from its id, whatever
			// the reference type; a reference with an empty id falls through to the checks below.
			if (schema.Reference != null)
			{
				var refId = schema.Reference.Id;
				if (!string.IsNullOrEmpty(refId))
					return $"#/components/schemas/{refId}";
			}
				
			if (!string.IsNullOrEmpty(schema.Type) && IsPrimitiveType(schema.Type))
				return schema.Type;

			if (schema.Type == "array" && schema.Items != null)
			{
				// The item type joins the fixed context, so an inline array of strings is named
				// "InlineMemberStringArray" and one of Cat "InlineMemberCatArray".
				var itemTypeName = NameFormatter.ExtractTypeNameFromReference(ExtractPropertyTypeName(schema.Items));
				var arrayTypeName = PrepareArrayTypeName(schema, "InlineMember" + this.schemaUtility.CapitalizeFirstLetter(itemTypeName));

				ProcessInlineArrayType(arrayTypeName, schema);
				return arrayTypeName;
			}

			// Inline object members use UnionMember as context; for example, a member with
			// properties amount and currency becomes UnionMemberWithAmount.
			if (schema.Type == "object" || schema.Properties?.Count > 0)
			{
				var objectTypeName = PrepareInlineObjectName(schema, "UnionMember");

				ProcessInlineObjectType(objectTypeName, schema);
				return objectTypeName;
			}

			if (schema.OneOf?.Count > 0 || schema.AnyOf?.Count > 0 || schema.AllOf?.Count > 0)
			{
				return PrepareTypeNameFromUnionSchema(schema, "NestedMember");
			}

			// An unset type with no reference, properties or compositions gives object; other
			// leftovers, such as type null, give any.
			if (schema != null && schema.Type == null &&
				schema.Reference == null &&
				schema.Properties == null &&
				schema.OneOf == null &&
				schema.AnyOf == null &&
				schema.AllOf == null)
			{
				return "object";
			}

			return "any";
		}

		/// <summary>
		/// Only the four JSON scalar type names count; null is not among them.
		/// </summary>
		private bool IsPrimitiveType(string type)
		{
			return type == "string" || type == "number" || type == "integer" || type == "boolean";
		}

		/// <summary>
		/// Lists, in allOf, oneOf, anyOf order, each member's reference id or type label from
		/// ExtractReferenceId, skipping empty results.
		/// </summary>
		private List<string> ExtractReferencesFromComposition(OpenApiSchema schema)
		{
			var references = new List<string>();

			if (schema.AllOf?.Count > 0)
			{
				foreach (var component in schema.AllOf)
				{
					var refId = ExtractReferenceId(component);

					if (!string.IsNullOrEmpty(refId))
						references.Add(refId);
				}
			}

			if (schema.OneOf?.Count > 0)
			{
				foreach (var component in schema.OneOf)
				{
					var refId = ExtractReferenceId(component);

					if (!string.IsNullOrEmpty(refId))
						references.Add(refId);
				}
			}

			if (schema.AnyOf?.Count > 0)
			{
				foreach (var component in schema.AnyOf)
				{
					var refId = ExtractReferenceId(component);

					if (!string.IsNullOrEmpty(refId))
						references.Add(refId);
				}
			}

			return references;
		}

		/// <summary>
		/// Returns the id for a $ref member and the type name for a typed one. An untyped member
		/// with no reference, properties or compositions gives object; anything else gives any.
		/// </summary>
		private string ExtractReferenceId(OpenApiSchema schema)
		{
			if (schema == null)
				return null;
				
			if (schema.Reference != null)
				return schema.Reference.Id;
				
			if (!string.IsNullOrEmpty(schema.Type))
			{
				if (schema.Type == "object" && 
					(schema.Properties == null || schema.Properties.Count == 0) && 
					schema.AdditionalProperties == null)
				{
					return "object";
				}
				return schema.Type;
			}

			if (schema != null && schema.Type == null &&
				schema.Reference == null &&
				schema.Properties == null &&
				schema.OneOf == null && schema.AnyOf == null &&
				schema.AllOf == null)
			{
				return "object";
			}
			
			return "any";
		}

		/// <summary>
		/// A given additionalProperties schema counts as allowed even when the schema's allowed
		/// flag is false; otherwise the flag decides.
		/// </summary>
		private bool? ExtractAdditionalProperties(OpenApiSchema schema)
		{
			if (schema.AdditionalProperties == null)
				return schema.AdditionalPropertiesAllowed;

			return true;
		}

		/// <summary>
		/// The allowed flag is checked first, so a false flag yields null even when an
		/// additionalProperties schema is present. An allowed schema without an
		/// additionalProperties schema is typed object.
		/// </summary>
		private string ExtractAdditionalPropertiesTypeName(OpenApiSchema schema)
		{
			if (!schema.AdditionalPropertiesAllowed)
				return null;

			if (schema.AdditionalProperties == null && schema.AdditionalPropertiesAllowed)
				return "object";

			if (schema.AdditionalProperties != null)
				return ExtractPropertyTypeName(schema.AdditionalProperties);

			return null;
		}

		/// <summary>
		/// Object defaults are kept as the parsed object so their structure survives; other values
		/// become their text, such as "fred", "3" or "true".
		/// </summary>
		private object ExtractDefaultValue(IOpenApiAny defaultValue)
		{
			if (defaultValue == null)
				return null;

			if (defaultValue is OpenApiObject)
				return defaultValue;

			return SchemaTypeGeneratorBase.ValueText(defaultValue);
		}

		private string PrepareArrayTypeName(OpenApiSchema schema, string? propertyContext = null)
		{
			if (string.IsNullOrEmpty(propertyContext))
				return "InlineArray";

			return this.schemaUtility.CapitalizeFirstLetter(propertyContext) + "Array";
		}

		/// <summary>
		/// Registers an array member once; if the name is already present, the existing definition
		/// is kept.
		/// </summary>
		private void ProcessInlineArrayType(string arrayTypeName, OpenApiSchema schema)
		{
			if (this.typeRegistry.GetAll().ContainsKey(arrayTypeName))
				return;

			string itemType;

			if (schema.Items != null)
				itemType = ExtractPropertyTypeName(schema.Items);
			else
				throw new InvalidOperationException($"Array type '{arrayTypeName}' has no items schema. Cannot determine array element type.");

			var arrayDetails = new ArrayDetails
			{
				ItemTypeName = itemType,
				Nullable = schema.Nullable,
				MinItems = schema.MinItems,
				MaxItems = schema.MaxItems,
				UniqueItems = schema.UniqueItems,
				DefaultValue = ExtractDefaultValue(schema.Default)
			};

			var arrayType = new SchemaNode
			{
				Name = NameFormatter.ExtractTypeNameFromReference(arrayTypeName),
				Key = arrayTypeName
			};
				
			arrayType.Kind = SchemaKind.Array;
			arrayType.Array = arrayDetails;

			this.typeRegistry.Register(arrayTypeName, arrayType, schema);
		}

		private DiscriminatorDefinition ExtractDiscriminator(OpenApiSchema schema)
		{
			if (schema.Discriminator == null)
				return null;

			var discriminator = new DiscriminatorDefinition
			{
				PropertyName = schema.Discriminator.PropertyName
			};
			// The mapping is always a new dictionary, and it stays empty rather than null when the
			// source has no mapping.
			discriminator.Mapping(new Dictionary<string, string>());

			if (schema.Discriminator.Mapping != null)
			{
				foreach (var mapping in schema.Discriminator.Mapping)
				{
					discriminator.Mapping()[mapping.Key] = mapping.Value;
				}
			}

			return discriminator;
		}

		/// <summary>
		/// Only string entries of an array-valued x-expandableFields extension are kept; a missing
		/// or non-array extension gives an empty set.
		/// </summary>
		private HashSet<string> ExtractExpandableFields(OpenApiSchema schema)
		{
			var expandableFields = new HashSet<string>();

			if (schema.Extensions?.ContainsKey("x-expandableFields") == true)
			{
				if (schema.Extensions["x-expandableFields"] is OpenApiArray expandableFieldsArray)
				{
					foreach (IOpenApiAny item in expandableFieldsArray)
					{
						if (item is OpenApiString stringItem)
						{
							expandableFields.Add(stringItem.Value);
						}
					}
				}
			}

			return expandableFields;
		}

		private string PrepareInlineObjectName(OpenApiSchema schema, string? context = null)
		{
			// A title takes precedence over every shape-based rule below.
			if (!string.IsNullOrEmpty(schema.Title))
				return NameFormatter.ExtractTypeNameFromReference("#/components/schemas/" + schema.Title);

			// Only an object without properties of its own is named as a dictionary.
			if ((schema.AdditionalPropertiesAllowed || schema.AdditionalProperties != null) && !(schema.Properties?.Count > 0))
			{
				if (schema.AdditionalProperties != null)
				{
					ExtractPropertyTypeName(schema.AdditionalProperties);
				}
				return (context ?? "Inline") + "Dictionary";
			}

			if (schema.Properties?.Count > 0)
			{
				// Without a title the name comes from the shape: for example, context UnionMember
				// with properties id and name gives UnionMemberEntity. Different schemas can
				// therefore share a name, and ProcessInlineObjectType keeps whichever was
				// registered first.
				if (schema.Properties.ContainsKey("id") && schema.Properties.ContainsKey("name"))
					return (context ?? "Inline") + "Entity";

				if (schema.Properties.ContainsKey("error") || schema.Properties.ContainsKey("message"))
					return (context ?? "Inline") + "Error";

				var firstProperty = schema.Properties.First();
				var propertyName = this.schemaUtility.CapitalizeFirstLetter(firstProperty.Key);
				return (context ?? "Inline") + "With" + propertyName;
			}

			return (context ?? "Inline") + "Object";
		}

		/// <summary>
		/// Does nothing when the name is already registered. Otherwise properties are extracted
		/// with typeName as their parent before the node itself is registered, so inline types they
		/// need are registered first.
		/// </summary>
		private void ProcessInlineObjectType(string typeName, OpenApiSchema schema)
		{
			try
			{
				this.typeRegistry.Get(typeName);
				return;
			}
			catch (KeyNotFoundException)
			{
			}

			var objectDefinition = new ObjectDefinition
			{
				Properties = ExtractProperties(schema, typeName),
				Required = schema.Required?.ToList() ?? new List<string>(),
				AdditionalPropertiesAllowed = ExtractAdditionalProperties(schema),
				AdditionalPropertiesType = ExtractAdditionalPropertiesTypeName(schema),
				MinProperties = schema.MinProperties,
				MaxProperties = schema.MaxProperties,
				DefaultValue = ExtractDefaultValue(schema.Default),
				Nullable = schema.Nullable,
				Discriminator = ExtractDiscriminator(schema)
			};

			var typeDefinition = new SchemaNode
			{
				Name = NameFormatter.ExtractTypeNameFromReference(typeName),
				Key = typeName
			};

			typeDefinition.Kind = SchemaKind.Object;
			typeDefinition.Object = objectDefinition;

			this.typeRegistry.Register(typeName, typeDefinition, schema);
		}
	}
}
