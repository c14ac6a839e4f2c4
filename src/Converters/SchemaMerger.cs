/*
 * Picks the union schemas from a list, groups them by the name the name provider gives, and folds
 * each group into one schema. Each resulting schema gets a unique name, compared ignoring case,
 * and a recursion check. In a second pass, after all names are set, each gets a descriptor for
 * each of its members or references, plus the flags those imply. The output is a BuildResult with
 * one VisitState per group, in group order. recursiveIds keeps the keys of recursive schemas
 * across calls on the same instance.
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
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using App.Bindings;
	using App.Descriptors;
	using Facades;

	/// <summary>
	/// Merges composite schemas with the same name and collects the descriptors of their members
	/// </summary>
	internal class SchemaMerger : ISchemaMerger
	{
		private readonly ConversionContext context;
		private readonly IDiagnostics diagnostics;
		private readonly IDescriptorBuilder descriptorBuilder;
		private readonly ICycleChecker cycleChecker;
		private readonly INameProvider nameProvider;

		private readonly HashSet<string> recursiveIds = new HashSet<string>();

		public SchemaMerger(ConversionContext context, IDiagnostics diagnostics, IDescriptorBuilder descriptorBuilder, ICycleChecker cycleChecker, INameProvider nameProvider)
		{
			this.context = context;
			this.diagnostics = diagnostics;
			this.descriptorBuilder = descriptorBuilder;
			this.cycleChecker = cycleChecker;
			this.nameProvider = nameProvider;
		}

		public BuildResult Merge(List<SchemaNode> schemas)
		{
			var result = new BuildResult();
			// Special types and schemas whose name is empty are left out. Grouping by name is
			// case-sensitive, so "Pet" and "pet" form separate groups.
			var groups = schemas
				.Where(s => s.Kind == SchemaKind.Union)
				.Where(s => !ReferenceNameHelper.IsSpecialType(s))
				.ToList()
				.Select(ToKeyed)
				.Where(k => !string.IsNullOrEmpty(k.GetKey()))
				.GroupBy(k => k.GetKey())
				.Select(g => g.Select(k => k.GetValue()).ToList())
				.ToList()
				;

			var usedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			var states = new List<VisitState>();

			foreach (var group in groups)
			{
				SchemaNode schema = group.Count > 1 
					? MergeGroup(group) 
					: group.First();

				var baseName = nameProvider.GetName(schema);
				// Names already used are compared ignoring case; the merged schema's Name is
				// overwritten with the unique one.
				var uniqueName = MakeUnique(baseName, usedNames);
				schema.Name = uniqueName;
                
				var state = new VisitState();
				state.Schema = schema;
				state.Name = uniqueName;
				state.Properties = new List<TypeDescriptor>();

				// Recursive schemas are marked nullable and later raise the Recursive flag.
				state.IsNullable = cycleChecker.IsCyclic(schema);

				if (state.IsNullable)
				{
					recursiveIds.Add(schema.Key);
				}

				states.Add(state);
			}

			// Descriptors are collected only after every group has its unique Name, so any schema
			// the builder reads already carries its final name.
			foreach(var state in states)
			{
				CollectDescriptors(state);
				result.GetItems().Add(state);
				AddFlags(result.GetFlags(), state);

			}

			return result;
		}


		private void CollectDescriptors(VisitState state)
		{
			var schema = state.Schema;
			// Members take precedence, and references are used only when the union has no members.
			// Members whose key starts with "intersection:" are marked, which later raises the
			// Intersection flag.
			if (schema.Union?.Members?.Any() == true)
			{
				foreach (var member in schema.Union.Members)
				{
					if (member != null)
					{
						var descriptor = descriptorBuilder.Build(member);
						if (descriptor != null)
						{
							if (!string.IsNullOrEmpty(member.Key) && member.Key.StartsWith( "intersection:"))
							{
								descriptor.SetIsMarked(true);
							}
							state.Properties.Add(descriptor);
						}
					}
				}
			}
			else
			{
				if (schema.Union?.References?.Any() == true)
				{
					foreach (var reference in schema.Union.References)
					{
						var descriptor = descriptorBuilder.BuildFromReference(reference);
						if (descriptor != null)
						{
							state.Properties.Add(descriptor);
						}
					}
				}
			}
		}

		/// <summary>
		/// Folds a group into its first schema, changing it in place. The members of all schemas in
		/// the group replace its members, or, when none has members, the references of all of them
		/// replace its references.
		/// </summary>
		private SchemaNode MergeGroup(List<SchemaNode> group)
		{
			var first = group.First();
			if (group.Count == 1)
			{
				return first;
			}

			var references = new List<ReferenceNode>();
			var members = new List<SchemaNode>();

			foreach (var schema in group)
			{
				if (schema.Union != null)
				{
					if (schema.Union.References != null)
					{
						references.AddRange(schema.Union.References);
					}
					if (schema.Union.Members != null)
					{
						members.AddRange(schema.Union.Members);
					}
				}
			}

			if (first.Union == null)
			{
				first.Union = new UnionDetails();
			}

			if (members.Any())
			{
				// Members repeat by Key, then Name; a member with neither gets a fresh key, so it
				// is always kept.
				var distinctMembers = members
					.GroupBy(m => m?.Key ?? m?.Name ?? Guid.NewGuid().ToString())
					.Select(g => g.First())
					.ToList();
				first.Union.Members = distinctMembers;
			}
			else if (references.Any())
			{
				// References repeat by key, then name; one with neither is always kept.
				var distinctReferences = references
					.GroupBy(r => r?.GetKey() ?? r?.GetName() ?? Guid.NewGuid().ToString())
					.Select(g => g.First())
					.ToList();
				first.Union.References = distinctReferences;
			}

			return first;
		}

		private string MakeUnique(string name, HashSet<string> usedNames)
		{
			if (usedNames.Add(name))
			{
				return name;
			}

			// Example: with "Pet" and "Pet2" used, "pet" tries "pet2", which is taken ignoring
			// case, and then returns "pet3".
			int suffix = 2;
			while (true)
			{
				string candidate = string.Format("{0}{1}", name, suffix);
				suffix++;
				if (usedNames.Add(candidate))
				{
					return candidate;
				}
			}
		}

		private void AddFlags(HashSet<ClassificationFlag> flags, VisitState state)
		{
			if (state.Properties.Any(d => d.GetIsMarked()))
			{
				flags.Add(ClassificationFlag.Intersection);
			}

			if (state.IsNullable)
			{
				flags.Add(ClassificationFlag.Recursive);
			}
		}

		private KeyedValue<SchemaNode, string> ToKeyed(SchemaNode schema)
		{
			return new KeyedValue<SchemaNode, string>(schema, nameProvider.GetName(schema));
		}
	}
}
