/*
 * Turns array schemas into registry nodes. Process asks the kind resolver whether the schema is an
 * array and returns if it is not, then takes a union path or a plain path depending on the item
 * schema. The plain path gets the item type name from BuildArrayItems, which may itself register
 * helper nodes (object items, any-type items) or call back into Process for nested arrays. The
 * union path hands the items to the item union registrar instead. Both paths copy nullability,
 * size limits, uniqueness and the default into ArrayDetails and register a node keyed by the
 * schema reference in the shared TypeRegistry.
 */
using App.Setup;
using Facades;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Any;
using System;
using System.Collections.Generic;

namespace SchemaGeneration
{
	internal class ArraySchemaProcessor : IArraySchemaProcessor
	{
		private readonly TypeRegistry _typeRegistry;

		private readonly ISchemaKindResolver _schemaKindResolver;

		private readonly IItemUnionRegistrar _itemUnionRegistrar;

		private readonly ITypeNameResolver _typeNameResolver;

		public ArraySchemaProcessor(TypeRegistry typeRegistry, ISchemaKindResolver schemaKindResolver, IItemUnionRegistrar itemUnionRegistrar, ITypeNameResolver typeNameResolver)
		{
			_typeRegistry = typeRegistry;

			_schemaKindResolver = schemaKindResolver;

			_itemUnionRegistrar = itemUnionRegistrar;

			_typeNameResolver = typeNameResolver;
		}

		/// <summary>
		/// Entry point for one schema under its reference key. Non-array schemas are ignored, so
		/// callers can pass every schema through. BuildArrayItems also calls it again for nested
		/// arrays, under a derived key.
		/// </summary>
		public void Process(string schemaReference, OpenApiSchema schema)
		{
			if (_schemaKindResolver.DetermineSchemaKind(schema) != SchemaKind.Array)
			{
				return;
			}


			if (HasUnionItems(schema))
			{
				RegisterUnionArray(schemaReference, schema);
			}
			else
			{
				RegisterArray(schemaReference, schema);
			}

		}
		/// <summary>
		/// The item type name is null when the array declares no items. Otherwise BuildArrayItems
		/// runs first, so any helper node for the items is registered before the array node itself.
		/// </summary>
		private void RegisterArray(string schemaReference, OpenApiSchema schema)
		{
			ArrayDetails arrayDetails = new ArrayDetails
			{
				ItemTypeName = schema.Items == null ? null : BuildArrayItems(schemaReference, schema.Items),
				Nullable = schema.Nullable,
				MinItems = schema.MinItems,
				MaxItems = schema.MaxItems,
				UniqueItems = schema.UniqueItems,
				DefaultValue = AsObject(schema.Default)
			};

			SchemaNode valueObject = new SchemaNode
			{
				Name = NameFormatter.ExtractTypeNameFromReference(schemaReference),
				Key = schemaReference,
				Kind = SchemaKind.Array,
				Array = arrayDetails
			};

			_typeRegistry.Register(schemaReference, valueObject, schema);
		}
		/// <summary>
		/// The union gets a derived name, so a base name of Pets gives PetsItemUnion. The array's
		/// ItemTypeName points at that union name rather than at any single member.
		/// </summary>
		private void RegisterUnionArray(string schemaReference, OpenApiSchema schema)
		{
			string unionType = NameFormatter.ExtractTypeNameFromReference(schemaReference) + "ItemUnion";
			_itemUnionRegistrar.Register(unionType, schema.Items);

			ArrayDetails arrayDetails = new
			ArrayDetails{ ItemTypeName = unionType, Nullable = schema.Nullable, MinItems = schema.MinItems, MaxItems = schema.MaxItems, UniqueItems = schema.UniqueItems, DefaultValue = AsObject(schema.Default) };
			SchemaNode valueObject = new
			SchemaNode{ Name = NameFormatter.ExtractTypeNameFromReference(schemaReference), Key = schemaReference, Kind = SchemaKind.Array, Array = arrayDetails };
			_typeRegistry.Register(schemaReference, valueObject, schema);
		}

		/// <summary>
		/// Union items means a non-empty oneOf or anyOf on the item schema. A null list compares as
		/// false through the lifted comparison, so an item schema with neither list is treated as a
		/// plain array.
		/// </summary>
		private bool HasUnionItems(OpenApiSchema schema)
		{
			if (schema.Items == null)
				return false;

			return schema.Items.OneOf?.Count > 0 || schema.Items.AnyOf?.Count > 0;
		}

		/// <summary>
		/// Branches are tried in order: reference, nested array, object with properties, any other
		/// named type, then untyped. An object item with no properties still has a non-empty Type,
		/// so it lands in the primitive branch and goes through MapPrimitiveType.
		/// </summary>
		private string BuildArrayItems(string schemaReference, OpenApiSchema items)
		{
			if (items == null)
				throw new ArgumentException("Items schema cannot be null when extracting item type name");

			// ReferenceV3 is preferred. The resolver builds a name from the reference type and id
			// only when that string is null.
			if (items.Reference != null)
			{
				return items.Reference.ReferenceV3 ?? _typeNameResolver.PrepareReferenceTypeName(items.Reference.Type, items.Reference.Id);
			}
			else if (items.Type == "array")
			{
				// Nested array keys grow from the outer reference, so an array of arrays of arrays
				// under X gives X_NestedArray and then X_NestedArray_NestedArray.
				string nestedArrayName = schemaReference + "_NestedArray";
				// Get serves as an existence probe. A hit returns the already registered name; a
				// KeyNotFoundException falls through to registration.
				try
				{
					_typeRegistry.Get(nestedArrayName);
					return nestedArrayName;
				}
				catch (KeyNotFoundException)
				{
				
				}
				// Going through Process applies the same kind check and union/plain split to the
				// inner schema. The derived name is returned whether or not that call registered a
				// node.
				Process(nestedArrayName, items);
				return nestedArrayName;
			}
			else if (items.Type == "object" && items.Properties != null && items.Properties.Count > 0)
			{
				// The item name comes only from the outer base name. Two arrays whose base names
				// yield the same item name therefore share one node, and the first registration
				// stays.
				string objectItemName = BuildArrayItemClassName(schemaReference, items);
				try
                {
					_typeRegistry.Get(objectItemName);
					return objectItemName;
                }
                catch (KeyNotFoundException)
                {
					
				}
					

					// Registers a placeholder object node with empty property and required
					// collections and additional properties disallowed. The raw items schema is
					// registered alongside it.
					var complexRepresentation = new SchemaNode
				{
					Name = NameFormatter.ExtractTypeNameFromReference(objectItemName),
					Key = objectItemName,
					Kind = SchemaKind.Object,
				};
				complexRepresentation.Object = new ObjectDefinition
				{ 
					Properties = new System.Collections.Generic.Dictionary<string, PropertyDefinition>(), 
					Required = new List<string>(),
				};
				complexRepresentation.Object.AdditionalPropertiesAllowed = false;

				_typeRegistry.Register(objectItemName, complexRepresentation, items);

				return objectItemName;
			}
			else if (!string.IsNullOrEmpty(items.Type))
			{
				
				// Type and Format are passed to the resolver together. No node is registered on
				// this branch; only the mapped name is returned.
				return _typeNameResolver.MapPrimitiveType(items.Type, items.Format);
			}
			else
			{
				// Handles items with neither a type nor a reference. It registers one Complex node
				// per outer reference, described as accepting any value and marked required.
				string anyItem = schemaReference + "_AnyItem";
				try
                {
					_typeRegistry.Get(anyItem);
					return anyItem;
                }
                catch (KeyNotFoundException)
                {
						
				}
					
				SchemaNode anySchema = new SchemaNode
				{
					Name = NameFormatter.ExtractTypeNameFromReference(anyItem),
					Key = anyItem,
					Kind = SchemaKind.Complex,
				};

				anySchema.Metadata = new SchemaMetadata();
				anySchema.Metadata.Kind = MetadataKind.Default;
				anySchema.Metadata.Description = "Array item with empty schema (any type allowed)";
				anySchema.Metadata.Required = true;
				anySchema.Metadata.IsHelperAttribute = false;

				_typeRegistry.Register(anyItem, anySchema, items);
				return anyItem;
			}
			
		}

        /// <summary>
        /// Converts the default value: null stays null, an OpenApiArray is kept as the array
        /// object, and any other value becomes its ToString text.
        /// </summary>
        private Object AsObject(IOpenApiAny defaultValue)
        {
			if (defaultValue is null)
				return null;

			if (defaultValue is OpenApiArray array)
				return array;

			return defaultValue.ToString();
		}
      
        /// <summary>
        /// Derives a singular item class name from the base name. The suffix rules are
        /// case-insensitive and checked in order, so Lines and Items win over the trailing-s rule.
        /// Examples: OrderLines gives OrderLineItem, CartItems gives CartItem, UserList gives
        /// UserItem, TagArray gives TagItem, Users gives UserItem, and Person gives PersonItem.
        /// </summary>
        private string BuildArrayItemClassName(string schemaReference, OpenApiSchema items)
		{
			string baseName = NameFormatter.ExtractTypeNameFromReference(schemaReference);

			string itemTypeName;
			if (baseName.EndsWith("Lines", StringComparison.OrdinalIgnoreCase))
			{
				// Five characters are cut for Lines, and the kept prefix keeps its original
				// casing, so ORDERLINES gives ORDERLineItem.
				itemTypeName = baseName.Substring(0, baseName.Length - 5) + "LineItem";
			}
			else if (baseName.EndsWith("Items", StringComparison.OrdinalIgnoreCase))
			{
				itemTypeName = baseName.Substring(0, baseName.Length - 1);
			}
			else if (baseName.EndsWith("List", StringComparison.OrdinalIgnoreCase))
			{
				itemTypeName = baseName.Substring(0, baseName.Length - 4) + "Item";
			}
			else if (baseName.EndsWith("Array", StringComparison.OrdinalIgnoreCase))
			{
				itemTypeName = baseName.Substring(0, baseName.Length - 5) + "Item";
			}
			else if (baseName.EndsWith("s", StringComparison.OrdinalIgnoreCase))
			{
				itemTypeName = baseName.Substring(0, baseName.Length - 1) + "Item";
			}
			else
			{
				itemTypeName = baseName + "Item";
			}
			return itemTypeName;
		}


	}
}
