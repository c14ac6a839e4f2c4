using System;
using System.Collections.Generic;
using App.Bindings;
using App.Descriptors;
using Builders;
using CodeGen;
using Facades;
using SchemaGeneration;

namespace Converters
{
    /// <summary>
    /// Writes the members of a model class from its schema, as the run's Java options ask: a record
    /// or a class (the records flag), Lombok annotations on a class (the Lombok flag), validation
    /// annotations (their own flag) and Javadoc from the descriptions (the documentation flag). A class
    /// extends the allOf base ParentModelCollector picks and takes the properties of the bases it
    /// leaves out; a record cannot extend a class, so it takes the properties of all its bases.
    /// </summary>
    internal class SchemaEnricher : ISchemaEnricher
    {
        private static readonly string[] s_lombokAnnotations = { "@Data", "@NoArgsConstructor", "@AllArgsConstructor" };

        private readonly ConversionContext _context;
        private readonly IItemCollector _itemCollector;
        private readonly IPropertyMerger _propertyMerger;
        private readonly IAnnotationWriter _annotationWriter;
        private readonly IPropertyEmitter _propertyEmitter;
        private readonly OperationTypeResolver _typeResolver;
        private readonly IdentifierDeduplicator _fieldNames;
        private readonly ClientGeneratorOptions _options;

        public SchemaEnricher(ConversionContext context, IItemCollector itemCollector, IPropertyMerger propertyMerger,
            IAnnotationWriter annotationWriter, IPropertyEmitter propertyEmitter, OperationTypeResolver typeResolver,
            IdentifierDeduplicator fieldNames, ClientGeneratorOptions options)
        {
            _context = context;
            _itemCollector = itemCollector;
            _propertyMerger = propertyMerger;
            _annotationWriter = annotationWriter;
            _propertyEmitter = propertyEmitter;
            _typeResolver = typeResolver;
            _fieldNames = fieldNames;
            _options = options;
        }

        public void Enrich(ModelTypeDefinition definition, SchemaNode schema)
        {
            bool isRecord = _options.GetEnableRecords();
            ((IFileBuilder<ModelTypeDefinition>)definition).Configure(body =>
            {
                if (isRecord)
                {
                    body.UseRecord();
                }
                else if (_options.GetEnableLombok())
                {
                    foreach (var annotation in s_lombokAnnotations)
                    {
                        body.Annotation(annotation);
                    }
                }
            });

            var unresolved = new List<string>();
            var collected = _itemCollector.CollectResolvedSchemas(definition, schema, isRecord, unresolved);
            var merged = isRecord ? MergeAll(schema) : Merge(schema, collected.Names, unresolved);
            var fieldNames = _fieldNames.BuildUniqueNames(merged.PropertyMap.Keys);

            ((IMemberSetter<ModelTypeDefinition>)definition).Configure((IAnnotationSink sink) =>
            {
                foreach (var (jsonName, property) in merged.PropertyMap)
                {
                    var fieldName = fieldNames[jsonName];
                    var isRequired = merged.RequiredNames.Contains(jsonName);
                    _annotationWriter.ApplyAnnotations(new PropertyContext(
                        FieldType(property),
                        jsonName,
                        () => _propertyEmitter.EmitProperty(sink, fieldName, jsonName, property, isRequired),
                        fieldName,
                        _options.GetEnableDocumentation() ? property.Description() : null,
                        isRequired,
                        _options.GetEnableValidationAnnotations() ? property : null), sink);
                }
            });
        }

        private MergedProperties Merge(SchemaNode schema, List<string> flattenedParents, List<string> unresolvedParents)
        {
            return _propertyMerger.MergeProperties(schema, schema.Object?.Properties ?? new(),
                new HashSet<string>(schema.Object?.Required ?? new()), false, flattenedParents, unresolvedParents);
        }

        /// <summary>
        /// The schema's properties, then those of its bases up the allOf chain; a nearer one wins.
        /// </summary>
        private MergedProperties MergeAll(SchemaNode schema)
        {
            var merged = _propertyMerger.MergeProperties(schema, schema.Object?.Properties ?? new(),
                new HashSet<string>(schema.Object?.Required ?? new()), true, new(), new());
            foreach (var parentName in schema.Composition?.MemberTypes ?? new())
            {
                if (_context.SchemaDefinitions.TryGetValue(parentName, out var parent))
                {
                    var inherited = MergeAll(parent);
                    foreach (var (name, property) in inherited.PropertyMap)
                    {
                        merged.PropertyMap.TryAdd(name, property);
                    }
                    merged.RequiredNames.UnionWith(inherited.RequiredNames);
                }
            }
            return merged;
        }

        /// <summary>
        /// A dictionary property has no type here: the property emitter writes it.
        /// </summary>
        private object? FieldType(PropertyDefinition property)
        {
            return property.IsDictionary() ? null : _typeResolver.ResolveProperty(property);
        }

        private sealed record PropertyContext(object? PropertyType, string? JsonName, Action? Fallback, string Name,
            string? Description, bool Required, PropertyDefinition? Constraints) : IPropertyContext
        {
            public string GetName() => Name;

            public string? GetDescription() => Description;

            public bool IsRequired() => Required;

            public PropertyDefinition? GetConstraints() => Constraints;
        }
    }
}
