/*
 * Binds the members of each generic component family to generated types after the per-schema pass.
 * For a family whose component has a resolved reference, each member whose argument key already
 * has a value in SchemaValues is written as that reference instantiated with the one argument. The
 * result is stored under the member's key. Members with a primitive argument are deferred until
 * all families are done and then get a model type each; other members get no value.
 */
using Builders;
using Facades;
using App.Setup;
using App.Descriptors;
using App.Bindings;
using App.Schemas;
using CodeGen;
using SchemaGeneration;
using System.Collections.Generic;
using System.Linq;

namespace Converters
{
    /// <summary>
    /// Processor for referenced type schemas
    /// </summary>
    internal class ComponentSchemaResolver : IComponentProcessor
    {
        /// <summary>
        /// Read for resolved references and bound argument values, and written with each member's
        /// value and, for primitive members, type and schema definitions.
        /// </summary>
        private readonly ConversionContext conversionContext;
        private readonly IGeneratorOptions generatorOptions;
        private readonly ClientOptionsBase clientOptions;
        private readonly IDiagnostics namingConvention;

        /// <summary>
        /// Initializes a new instance of the ComponentSchemaResolver class
        /// </summary>
        /// <param name="conversionContext">Conversion context</param>
        /// <param name="generatorOptions">Generator options</param>
        /// <param name="clientOptions">Client options</param>
        /// <param name="namingConvention">Naming convention</param>
        public ComponentSchemaResolver(ConversionContext conversionContext, IGeneratorOptions generatorOptions, ClientOptionsBase clientOptions, IDiagnostics namingConvention)
        {
            this.conversionContext = conversionContext;
            this.generatorOptions = generatorOptions;
            this.clientOptions = clientOptions;
            this.namingConvention = namingConvention;
        }

        /// <summary>
        /// Initializes referenced type schemas
        /// </summary>
        /// <param name="definition">Generation context</param>
        public void ResolveComponents(IGenerationContext definition)
        {
            // Deferred primitive-argument members, handled only after every family, so a member
            // key bound in the meantime is not given a second type.
            var primitiveReferences = new List<(SchemaNode Property, GenericComponentFinder.ComponentDefinition RefInfo)>();

            // Process reference types
            foreach (var refInfo in conversionContext.GenericComponents)
            {
                // Families with no resolved reference under their component path (the prefix plus
                // ComponentName) are skipped whole.
                if (conversionContext.ResolvedReferences.TryGetValue("#/components/schemas/" + refInfo.ComponentName, out var referencedSchema))
                {                        
                    // Process individual references
                    foreach (var subRef in refInfo.Schemas)
                    {
                        // A null or empty argument key leaves nothing to bind, so the member is
                        // skipped.
                        if (!string.IsNullOrEmpty(refInfo.ArgumentKey(subRef)))
                        {
                            BindingInfo schema = null;
                            
                            if (conversionContext.SchemaValues.TryGetValue(refInfo.ArgumentKey(subRef), out var refSchema))
                            {
                                schema = refSchema;
                            }
                            else if (ReferenceNameHelper.IsPrimitiveReference(refInfo.ArgumentKey(subRef)))
                            {
                                // Primitive references get a model of their own
                                primitiveReferences.Add((subRef, refInfo));
                                continue;
                            }
                            else
                            {
                                // Neither bound nor primitive: the member keeps no value in
                                // SchemaValues.
                                continue;
                            }

                            definition.Write(referencedSchema, new BindingInfo[] { schema }, out ResolvedReference resolved);
                            // Stored under the member's own key, not the argument key, so the
                            // member schema maps to the instantiated type.
                            conversionContext.SchemaValues[subRef.Key] = resolved;
                        }
                    }
                }
            }

            // Generate models for primitive references
            if (primitiveReferences.Any())
            {
                foreach (var (subRef, refInfo) in primitiveReferences)
                {
                    // A primitive reference listed under several components gets one model.
                    if (conversionContext.SchemaValues.ContainsKey(subRef.Key))
                        continue;
                    
                    // The client options passed are the ones this resolver was built with.
                    ResolvePrimitiveReference(definition, subRef, refInfo, clientOptions);
                }
            }
        }

        /// <summary>
        /// Generates a model definition for a primitive reference
        /// </summary>
        /// <param name="definition">Generation context</param>
        /// <param name="property">Schema of the property</param>
        /// <param name="refInfo">Reference information</param>
        /// <param name="options">Client options</param>
        private void ResolvePrimitiveReference(IGenerationContext definition, SchemaNode property, 
            GenericComponentFinder.ComponentDefinition refInfo, ClientOptionsBase options)
        {
            var name = namingConvention.ToTypeName(property.Name);
            
            // The callback records the type definition under the member key; if it is never
            // called, TypeDefinitions gets no entry for it.
            generatorOptions.AddTypeByName(definition, name, options, 
                (ModelTypeDefinition typeDefinition) => 
                {
                    conversionContext.TypeDefinitions[property.Key] = typeDefinition;
                },
                out ModelDefinition model);
            
            // This entry is what makes the ContainsKey check in ResolveComponents skip the member
            // when it appears again.
            conversionContext.SchemaValues[property.Key] = model;
            conversionContext.SchemaDefinitions[property.Key] = property;
        }

    }
}
