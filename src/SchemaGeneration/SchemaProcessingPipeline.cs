/*
 * Wraps schema visiting in two steps. UnionSchemaVisitor passes each schema to an inner visitor,
 * but first hides the oneOf and anyOf lists of any schema the kind resolver classes as an object.
 * SchemaProcessor runs every applicable handler, in descending priority order, over one
 * SchemaContext per schema. If no handler has emitted the type, it registers the context's path
 * and type in the TypeRegistry.
 */
using App.Setup;
using CodeGen;
using Facades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SchemaGeneration
{
	internal class UnionSchemaVisitor : ISchemaVisitor
	{
		private readonly ISchemaKindResolver typeKindDetermination;
		private readonly ISchemaVisitor innerVisitor;

		public UnionSchemaVisitor(ISchemaKindResolver typeKindDetermination,
									    ISchemaVisitor innerVisitor)
		{
			this.typeKindDetermination = typeKindDetermination;
			this.innerVisitor = innerVisitor;
		}

		public void Visit(string schemaPath, Microsoft.OpenApi.Models.OpenApiSchema schema)
		{
			if (schema.OneOf?.Count > 0 || schema.AnyOf?.Count > 0)
			{
				var schemaKind = this.typeKindDetermination.DetermineSchemaKind(schema);

				if (schemaKind == SchemaKind.Object)
				{
					// The lists are nulled so the inner visitor sees a plain object schema; the
					// finally block restores them even if the visit throws, leaving the shared
					// schema object as it was.
					var originalOneOf = schema.OneOf;
					var originalAnyOf = schema.AnyOf;

					schema.OneOf = null;
					schema.AnyOf = null;

					try
					{
						this.innerVisitor.Visit(schemaPath, schema);
					}
					finally
					{
						schema.OneOf = originalOneOf;
						schema.AnyOf = originalAnyOf;
					}

					// Returning here keeps the inner visitor from running a second time on the
					// same schema.
					return;
				}
			}

			this.innerVisitor.Visit(schemaPath, schema);
		}
	}

	internal class SchemaProcessor : ISchemaVisitor
	{
		private readonly TypeRegistry typeRegistry;
		private readonly List<ISchemaHandler> typeProcessors;

		public SchemaProcessor(TypeRegistry typeRegistry,
											   ISchemaKindResolver typeKindDetermination,
											   ITypeNameResolver schemaUtility)
		{
			this.typeRegistry = typeRegistry;

			this.typeProcessors = new List<ISchemaHandler>
			{
				new KindSchemaHandler(typeKindDetermination),
				new ObjectSchemaHandler(typeRegistry, typeKindDetermination, schemaUtility),
				new ArraySchemaHandler(typeRegistry, schemaUtility),
				new UnionSchemaHandler(typeRegistry, typeKindDetermination)
			};

			// OrderByDescending is a stable sort, so handlers with equal priority keep the order
			// in which they are listed above.
			this.typeProcessors = this.typeProcessors.OrderByDescending(x => x.GetPriority()).ToList();
		}

		public void Process(string schemaPath, Microsoft.OpenApi.Models.OpenApiSchema originalSchema)
		{
			var context = new SchemaContext(schemaPath, originalSchema);

			// All applicable handlers run, not only the first match, and each receives the same
			// context object.
			foreach (var typeProcessor in this.typeProcessors)
			{
				if (typeProcessor.IsApplicableForSchema(context))
				{
					typeProcessor.ProcessType(context);
				}
			}

			// When no handler has emitted the type, it is registered here from the context and the
			// context is marked as emitted.
			if (!context.HasEmittedSchema())
			{
				this.typeRegistry.Register(context.GetSchemaPath(), context.GetSchemaType());
				context.SetSchemaWasEmited(true);
			}
		}

		void ISchemaVisitor.Visit(string schemaPath, Microsoft.OpenApi.Models.OpenApiSchema originalSchema)
		{
			this.Process(schemaPath, originalSchema);
		}
	}
}
