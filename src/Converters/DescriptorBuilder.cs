/*
 * Turns a schema tree into a TypeDescriptor, choosing the kind by a fixed order of checks:
 * repeated name, inline object, complex, array, dictionary, the member resolver's answer,
 * primitive type, then context tables and the schema's own name. Array items, dictionary values
 * and inline-object property types are built recursively, sharing one visited set per top-level
 * Build call. BuildFromReference builds the referenced schema, or, with no target, gives a Named
 * descriptor carrying the reference's name. When nothing matches, the result is a Type descriptor
 * for object.
 */
#pragma warning disable CS1591
#pragma warning disable CS0219
#pragma warning disable CS8618
#pragma warning disable CS8601
#pragma warning disable CS8602
#pragma warning disable CS8603
#pragma warning disable CS8604
#pragma warning disable CS8625


namespace Converters
{
	using System.Collections.Generic;
	using App.Bindings;
	using App.Descriptors;
	using Facades;

	/// <summary>
	/// Builds type descriptors for schemas and schema references
	/// </summary>
	internal class DescriptorBuilder : IDescriptorBuilder
	{
		private readonly IMemberResolver memberResolver;
		private readonly ConversionContext context;
		private readonly IDiagnostics diagnostics;
		private readonly INameProvider nameProvider;

		public DescriptorBuilder(IMemberResolver memberResolver, ConversionContext context, IDiagnostics diagnostics, INameProvider nameProvider)
		{
			this.memberResolver = memberResolver;
			this.context = context;
			this.diagnostics = diagnostics;
			this.nameProvider = nameProvider;
		}

		/// <summary>
		/// Each public call starts a fresh visited set, so names seen in earlier calls have no
		/// effect on this one.
		/// </summary>
		public TypeDescriptor Build(SchemaNode schema)
		{
			return Build(schema, new HashSet<string>());
		}

		private TypeDescriptor Build(SchemaNode schema, HashSet<string> visited)
		{
			// Guard
			if (schema == null)
			{
				return null;
			}

			// The visited set is never emptied during one call, so a name met a second time
			// anywhere in the tree, not only on the current path, yields a plain object
			// descriptor. This also stops self-referencing schemas from recursing without end.
			// Unnamed schemas are never tracked.
			if(!string.IsNullOrEmpty(schema.Name) && !visited.Add(schema.Name))
			{
				var repeated = new TypeDescriptor();
				repeated.SetTargetType(typeof(object));
				repeated.SetKind(DescriptorKind.Type);
				return repeated;
			}

			var descriptor = new TypeDescriptor();
			// Inline schemas are read-only whatever kind they end up as.
			descriptor.SetIsReadOnly(schema.IsInline());

            if (schema.IsInline() && schema.Kind == SchemaKind.Object && schema.Object != null)
            {
                var members = new List<string>();
                
                foreach (var property in schema.Object.Properties)
                {
                    var propertyName = property.Key;
                    var definition = property.Value;
                    // Properties missing from Required get a "?" after their name.
                    string optionalMark = schema.Object.Required.Contains(propertyName) ? "" : "?";
                    
                    if (definition.TypeSchema != null)
                    {
                        // The nested descriptor is not kept; the call walks the nested schema and
                        // adds its names to visited, so a later repeat of those names maps to
                        // object.
                        Build(definition.TypeSchema, visited);

                        string typeName = definition.TypeSchema.Name?.ToLower();
                        if (string.IsNullOrEmpty(typeName))
                        {
                            typeName = typeof(object).Name.ToLower();
                        }
                        members.Add(propertyName + optionalMark + ": " + typeName);
                    }
                    else
                    {
                        members.Add(propertyName + optionalMark + ": " + typeof(object).Name.ToLower());
                    }
                }
                // Example: a required id typed by a schema named "String" and an optional note
                // with no type schema give "{ id: string; note?: object }".
                descriptor.SetLabel("{ " + string.Join("; ", members) + " }");
                descriptor.SetKind(DescriptorKind.Named);
                return descriptor;
            }

			if (schema.Kind == SchemaKind.Complex)
			{
				descriptor.SetTargetType(typeof(object));
				descriptor.SetKind(DescriptorKind.Type);
				return descriptor;
			}

			if (schema.Kind == SchemaKind.Array && schema.Array != null)
			{
				if (schema.Array.ItemSchema != null)
				{
					// Array descriptors are always marked optional, with or without an item
					// schema; a missing item schema gives an object item.
					descriptor.SetIsOptional(true);
					descriptor.SetItem(Build(schema.Array.ItemSchema, visited));
					descriptor.SetKind(DescriptorKind.Array);
					return descriptor;
				}
				else
				{
					descriptor.SetIsOptional(true);
					var itemDescriptor = new TypeDescriptor();
					itemDescriptor.SetTargetType(typeof(object));
					itemDescriptor.SetKind(DescriptorKind.Type);
					descriptor.SetItem(itemDescriptor);
					descriptor.SetKind(DescriptorKind.Array);
					return descriptor;
				}
			}
			else if (schema.Kind == SchemaKind.Dictionary && schema.Map != null)
			{
				// A dictionary whose key is listed in NamedTypes becomes a Named descriptor
				// labelled with the tuple's first item, and its value schema is not built.
				if (!string.IsNullOrEmpty(schema.Key) && context.NamedTypes.ContainsKey(schema.Key))
				{
					var namedType = context.NamedTypes[schema.Key];
					descriptor.SetLabel(namedType.Item1);
					descriptor.SetKind(DescriptorKind.Named);
					descriptor.SetIsRequired(true);
					return descriptor;
				}
				else if (schema.Map.ValueSchema != null)
				{
					descriptor.SetIsCollection(true);
					descriptor.SetElement(Build(schema.Map.ValueSchema, visited));
					descriptor.SetKind(DescriptorKind.Dictionary);
					return descriptor;
				}
				else
				{
					descriptor.SetIsCollection(true);
					var valueDescriptor = new TypeDescriptor();
					valueDescriptor.SetTargetType(typeof(object));
					valueDescriptor.SetKind(DescriptorKind.Type);
					descriptor.SetElement(valueDescriptor);
					descriptor.SetKind(DescriptorKind.Dictionary);
					return descriptor;
				}
			}

			// Resolver fields are tried in the order Binding, Label, Scope, TargetType; the first
			// one set decides the kind and the rest are ignored.
			var resolution = memberResolver.Resolve(schema);

			// A resolution with none of the four fields set is treated like no resolution: the
			// primitive and context lookups below are tried, and object is the fallback.
			if (resolution == null || (resolution.Binding == null
				&& resolution.Scope == null
				&& resolution.TargetType == null
				&& string.IsNullOrEmpty(resolution.Label)))
			{
				descriptor.SetTargetType(typeof(object));
				descriptor.SetKind(DescriptorKind.Type);
			}
			else
			{
				if (resolution != null)
				{
					if (resolution.Binding != null)
					{
						descriptor.SetBinding(resolution.Binding);
						descriptor.SetIsCollection(resolution.IsCollection);
						descriptor.SetKind(DescriptorKind.Bound);
						// Object schemas are not required; all other kinds are.
						descriptor.SetIsRequired(!(schema.Kind == SchemaKind.Object));
						if (schema.Kind == SchemaKind.Object)
						{
							// A bound object schema is read-only when its key is not a
							// TypeDefinitions entry.
							if (!string.IsNullOrEmpty(schema.Key) && !context.TypeDefinitions.ContainsKey(schema.Key))
							{
								descriptor.SetIsReadOnly(true);
							}
						}
						return descriptor;
					}
					else if (!string.IsNullOrEmpty(resolution.Label))
					{
						descriptor.SetLabel(resolution.Label);
						descriptor.SetKind(DescriptorKind.Named);
						descriptor.SetIsRequired(!(schema.Kind == SchemaKind.Object));
						if (schema.Kind == SchemaKind.Object)
						{
							descriptor.SetIsReadOnly(true);
						}
						return descriptor;
					}
					else if (resolution.Scope != null)
					{
						descriptor.SetScope(resolution.Scope);
						descriptor.SetKind(DescriptorKind.Converted);
                        return descriptor;
					}
					else if (resolution.TargetType != null)
					{
						descriptor.SetTargetType(resolution.TargetType);
						descriptor.SetKind(DescriptorKind.Type);
						return descriptor;
					}
				}
			}

			// Reached only when the resolver result was empty.
			if (schema.Kind == SchemaKind.Primitive)
			{
				var primitiveType = memberResolver.ResolveType(schema);
				descriptor.SetTargetType(primitiveType);
				descriptor.SetKind(DescriptorKind.Type);
				return descriptor;
			} 

			// If ResolveFromContext finds nothing, the object Type descriptor set in the
			// empty-resolution branch is returned.
			return ResolveFromContext(schema) ?? descriptor;
		}

		/// <summary>
		/// A reference with a target starts a fresh Build with its own visited set; one without a
		/// target but with a name yields a Named descriptor; a null reference, or one with neither,
		/// gives null.
		/// </summary>
		public TypeDescriptor BuildFromReference(ReferenceNode reference)
		{
			if (reference?.GetTarget() != null)
			{
				return Build(reference.GetTarget());
			}
			else if(!string.IsNullOrEmpty(reference?.GetName()))
			{
				var descriptor = new TypeDescriptor();
				descriptor.SetLabel(reference.GetName());
				descriptor.SetKind(DescriptorKind.Named);
				return descriptor;
			}
			return null;
		}

		/// <summary>
		/// Tries the context tables by schema key in the order SchemaValues, PrimitiveTypes,
		/// ExtensionTypes, then falls back to the schema's own name. It returns null when none
		/// apply, which lets the caller keep its object default. Primitive and extension matches
		/// are always required, and a name match only when the schema is not an Object.
		/// </summary>
		private TypeDescriptor ResolveFromContext(SchemaNode schema)
		{

			var descriptor = new TypeDescriptor();

			if (!string.IsNullOrEmpty(schema.Key) && context.SchemaValues.ContainsKey(schema.Key))
			{
				descriptor.SetBinding(context.SchemaValues[schema.Key]);
				descriptor.SetKind(DescriptorKind.Bound);
				descriptor.SetIsRequired(!(schema.Kind == SchemaKind.Object));
				return descriptor;
			}
			else if (!string.IsNullOrEmpty(schema.Key) && context.PrimitiveTypes.ContainsKey(schema.Key))
			{
				var primitiveName = context.PrimitiveTypes[schema.Key].Item1;
				descriptor.SetLabel(primitiveName);
				descriptor.SetKind(DescriptorKind.Named);
				descriptor.SetIsRequired(true);
				return descriptor;
			}
			else if (!string.IsNullOrEmpty(schema.Key) && context.ExtensionTypes.ContainsKey(schema.Key))
			{
				var extensionName = context.ExtensionTypes[schema.Key].Item1;
				descriptor.SetLabel(extensionName);
				descriptor.SetKind(DescriptorKind.Named);
				descriptor.SetIsRequired(true);
				return descriptor;
			}
			else if (!string.IsNullOrEmpty(schema.Name))
			{
				descriptor.SetLabel(schema.Name);
				descriptor.SetKind(DescriptorKind.Named);
				descriptor.SetIsRequired(!(schema.Kind == SchemaKind.Object));
				return descriptor;
			}
			return null;
		}
	}
}
