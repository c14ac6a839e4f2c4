/*
 * Sorts the parent schemas of a composed model into inherited models, set-aside names and
 * unresolved references, using the shared conversion context. Inherited parents are included
 * through the definition's reference context and returned in Entities, and set-aside parents are
 * returned in Names.
 */
using System.Collections.Generic;
using System.Linq;
using App.Descriptors;
using App.Metadata;
using App.Schemas;
using Builders;
using CodeGen;
using Facades;

namespace Converters
{
    internal class ParentModelCollector : IItemCollector
    {
        private readonly ConversionContext _context;
        private readonly IConflictChecker _conflictChecker;
        private readonly IPropertyGuard _propertyGuard;
        private readonly FeatureOptions _featureOptions;

        public ParentModelCollector(ConversionContext context, IConflictChecker conflictChecker, IPropertyGuard propertyGuard, FeatureOptions featureOptions)
        {
            _context = context;
            _conflictChecker = conflictChecker;
            _propertyGuard = propertyGuard;
            _featureOptions = featureOptions;
        }

        /// <summary>
        /// Returns empty lists when skip is set or the schema has no member types; otherwise the
        /// lists are filled by the callback handed to Configure, which also receives the reference
        /// context.
        /// </summary>
        public CollectedItems CollectResolvedSchemas(ModelTypeDefinition definition, SchemaNode schema, bool skip, List<string> unresolved)
        {
            var result = new CollectedItems();
            if (skip || schema.Composition?.MemberTypes == null || !schema.Composition.MemberTypes.Any())
            {
                return result;
            }

            ((IAttributeSetter<ModelTypeDefinition>)definition).Configure(context => CollectSchemas(context, schema, result, unresolved));
            return result;
        }

        private void CollectSchemas(ReferenceContext context, SchemaNode schema, CollectedItems result, List<string> unresolved)
        {
            List<string> parents = schema.Composition.MemberTypes;
            // With several parents, if multiple inheritance is off or the parents share a property
            // name, and no parent has an optional property, only the last parent is kept: parents
            // [A, B, C] leave Names [A, B] and inherit from C alone.
            if (parents.Count > 1
                && (!_featureOptions.EnableMultipleInheritance || _conflictChecker.HasDuplicateKeys(parents))
                && !parents.Any(HasMatchingProperty))
            {
                for (int i = 0; i < parents.Count - 1; i++)
                {
                    result.Names.Add(parents[i]);
                }
                parents = new List<string> { parents.Last() };
            }

            foreach (string parentName in parents)
            {
                if (_context.SchemaValues.TryGetValue(parentName, out BindingInfo binding))
                {
                    // A binding already present among the resolved references is reported as
                    // unresolved instead of being included; bindings that are neither are ignored.
                    if (_context.ResolvedReferences.ContainsValue(binding as ComponentReference))
                    {
                        unresolved.Add(parentName);
                    }
                    else if (binding is ModelDefinition model)
                    {
                        context.Include(new[] { model });
                        result.Entities.Add(model);
                    }
                }
            }
        }

        private bool HasMatchingProperty(string name)
        {
            SchemaNode schema = _context.Schemas.FirstOrDefault(s => s.Key == name);
            if (schema?.Object?.Properties != null)
            {
                return schema.Object.Properties.Values.Any(IsOptionalProperty);
            }
            return false;
        }

        /// <summary>
        /// A property is optional if it has the default flag, a default whose text is non-empty, or
        /// is guard-expandable.
        /// </summary>
        private bool IsOptionalProperty(PropertyDefinition property)
        {
            return property.HasDefault || !string.IsNullOrEmpty(property.DefaultValue()?.ToString()) || _propertyGuard.IsExpandable(property);
        }
    }
}
