/*
 * Runs the per-schema pass of type extraction over the object schemas that are not free-form, then
 * hands off to the component processor. When generic components are enabled, component families
 * are found first and appended to the shared context. Each schema then takes one of three paths.
 * If it is a family's component, it is built as a generic type; if it is one of a family's
 * members, it is recorded for later binding; otherwise it gets a model type of its own. The
 * component processor runs last because it reads the values and references this pass stores.
 */
using Builders;
using Facades;
using App.Setup;
using App.Descriptors;
using App.Bindings;
using CodeGen;
using SchemaGeneration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Converters
{
    /// <summary>
    /// Processor for extracted service types
    /// </summary>
    internal class SchemaExtractor : ISchemaExtractor
    {
        private readonly IDiagnostics namingConvention;
        private readonly ConversionContext conversionContext;
        private readonly ClientOptionsBase clientOptions;
        private readonly OpenApiSettings settings;
        private readonly GenericComponentFinder componentFinder;
        private readonly IGeneratorOptions generatorOptions;
        private readonly IComponentProcessor componentProcessor;
        private readonly IPropertyProcessor propertyProcessor;

        /// <summary>
        /// Initializes a new instance of the SchemaExtractor class
        /// </summary>
        /// <param name="namingConvention">Naming convention information</param>
        /// <param name="conversionContext">Conversion context</param>
        /// <param name="clientOptions">Client options</param>
        /// <param name="settings">OpenAPI settings</param>
        /// <param name="componentFinder">Finder of the generic component families</param>
        /// <param name="generatorOptions">Generator options</param>
        /// <param name="componentProcessor">Component processor</param>
        /// <param name="propertyProcessor">Property processor</param>
        public SchemaExtractor(
            IDiagnostics namingConvention,
            ConversionContext conversionContext,
            ClientOptionsBase clientOptions,
            OpenApiSettings settings,
            GenericComponentFinder componentFinder,
            IGeneratorOptions generatorOptions,
            IComponentProcessor componentProcessor,
            IPropertyProcessor propertyProcessor)
        {
            this.namingConvention = namingConvention;
            this.conversionContext = conversionContext;
            this.clientOptions = clientOptions;
            this.settings = settings;
            this.componentFinder = componentFinder;
            this.generatorOptions = generatorOptions;
            this.componentProcessor = componentProcessor;
            this.propertyProcessor = propertyProcessor;
        }

        /// <summary>
        /// Processes extracted schemas
        /// </summary>
        /// <param name="definition">Generation context</param>
        /// <param name="extractedTypes">List of extracted types</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null</exception>
        public void Extract(IGenerationContext definition, System.Collections.Generic.List<SchemaNode> extractedTypes)
        {
            if (definition is null)
                throw new ArgumentNullException(nameof(definition));
                
            if (extractedTypes is null)
                throw new ArgumentNullException(nameof(extractedTypes));
                
            // Filter to only include object schemas
            var modelTypes = extractedTypes.Where(x => x.Kind == SchemaKind.Object && !x.IsFreeForm())
                .ToDictionary(x => x.Key, x => x);
                
            // The filtered schemas must have distinct keys by this point, since ToDictionary
            // throws ArgumentException on a repeated one. Families are appended to any already in
            // the context, not replacing them.
            if (settings.GetGenericComponents())
            {
                conversionContext.GenericComponents.AddRange(componentFinder.FindComponents(modelTypes));
            }

            // The same filter is applied again in the input list's order; the dictionary above is
            // only used for finding families.
            foreach (var dto in extractedTypes.Where(x => x.Kind == SchemaKind.Object && !x.IsFreeForm()).ToList())
            {
                ProcessSchema(definition, dto, clientOptions);
            }

            // Runs after the loop, so the values and references it stored are available.
            componentProcessor.ResolveComponents(definition);
        }

        private void ProcessSchema(IGenerationContext definition, SchemaNode item, ClientOptionsBase options)
        {
            // A schema that already has a value is not processed again.
            if (conversionContext.SchemaValues.ContainsKey(item.Key))
                return;

            // A null result means the schema belongs to no family and becomes an ordinary model.
            var reference = componentFinder.FindComponent(item, conversionContext.GenericComponents);
            if (reference is object && item.Name == reference.ComponentName)
            {
                // The schema is the family's component itself, so it becomes the generic type.
                propertyProcessor.ResolveProperty(definition, item, reference, options);
            }
            else if (reference is object && reference.Schemas.Any(x => x.Name == item.Name))
            {
                // A family member only has its definition recorded here; its value is assigned
                // when the component processor writes the instantiated type.
                conversionContext.SchemaDefinitions[item.Key] = item;
            }
            else
            {
                ExtractModel(definition, item, options);
            }
        }

        private void ExtractModel(IGenerationContext definition, SchemaNode item, ClientOptionsBase options)
        {
            var name = namingConvention.ToTypeName(item.Name);
            
            // Stays null unless the generator calls back, and then the null is stored in the schema
            // info below.
            ModelTypeDefinition typeDefinition = null;
            // The schema info below only sees a definition that the callback set during this call.
            generatorOptions.AddTypeByName(definition, name, options, (ModelTypeDefinition created) =>
            {
                typeDefinition = created;
                conversionContext.TypeDefinitions[item.Key] = created;
            }, out ModelDefinition schema);
            
            conversionContext.SchemaValues[item.Key] = schema;
            conversionContext.SchemaDefinitions[item.Key] = item;

            // The schema info gets both the binding and the definition, alongside the SchemaValues
            // and SchemaDefinitions entries.
            var element = conversionContext.GetSchemaInfo(item);
            element.Binding = schema;
            element.Definition = typeDefinition;
        }
    }
}
