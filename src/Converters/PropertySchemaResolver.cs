using Builders;
using Facades;
using App.Setup;
using App.Descriptors;
using App.Bindings;
using App.Schemas;
using CodeGen;
using SchemaGeneration;
using System;

namespace Converters
{
    /// <summary>
    /// Processor for directly serialized types schemas
    /// </summary>
    internal class PropertySchemaResolver : IPropertyProcessor
{
    /// <summary>
        /// Type manager
        /// </summary>
        private readonly ConversionContext conversionContext;

        /// <summary>
        /// Naming convention
        /// </summary>
        private readonly IDiagnostics namingConvention;

        /// <summary>
        /// Initializes a new instance of the PropertySchemaResolver class
        /// </summary>
        /// <param name="schemaTypeManager">Type manager</param>
        /// <param name="namingConvention">Naming convention</param>
        public PropertySchemaResolver(ConversionContext schemaTypeManager, IDiagnostics namingConvention)
    {
        conversionContext = schemaTypeManager;
        this.namingConvention = namingConvention;
    }

    /// <summary>
        /// Initializes referenced type schemas directly
        /// </summary>
        /// <param name="definition">Generation context</param>
        /// <param name="property">Schema of the property</param>
        /// <param name="refInfo">Reference information</param>
        /// <param name="apiDocumentGenerator">API document generator</param>
    public void ResolveProperty(IGenerationContext definition, SchemaNode property, OpenApiDocument2.ComponentDefinition refInfo, ClientOptionsBase apiDocumentGenerator)
    {
        var name = namingConvention.__n5b09f1760f9afd982528ff0e(property.Name);

        ((IArrayWriter<IGenerationContext>)definition).__nabfbd10daf8965c8860b3582(name, (IEnumBuilder builder) =>
        {
            // A default is written into the type parameter only when ftg holds and a default name
            // is given.
            if (refInfo.ftg() && !string.IsNullOrEmpty(refInfo.ftf()))
            {
                // Type parameter with a required default value
                ((IEnumSetter<IEnumBuilder>)builder).__nabfbd10daf8965c8860b3582((ITypeNameWriter typeWriter) =>
                    typeWriter.__nabfbd10daf8965c8860b3582("T", (IRequiredWriter required) =>
                        required.__nabfbd10daf8965c8860b3582(refInfo.ftf(), default(bool?))));
            }
            else
            {
                // Plain type parameter
                ((IEnumSetter<IEnumBuilder>)builder).__nabfbd10daf8965c8860b3582((ITypeNameWriter typeWriter) =>
                    typeWriter.__nabfbd10daf8965c8860b3582("T", (string)null));
            }

            if (property.cvw()?.ggy != null)
            {
                ((IMemberSetter<IEnumBuilder>)builder).__nabfbd10daf8965c8860b3582((IAnnotationSink sink) =>
                {
                    foreach (var constant in property.cvw().ggy)
                    {
                        // The member matching the default name is skipped here; if ftg is false it
                        // is added again below as an untyped member.
                        if (constant.Key != refInfo.ftf())
                        {
                            var type = GetClrType(constant.Value);
                            var name1 = constant.Key;
                            
                            // Handle names with special characters
                            if (constant.Key.Contains("@") || constant.Key.Contains(".") ||
                                constant.Key.Contains("-") || constant.Key.Contains(" ") ||
                                constant.Key.Contains("/") || constant.Key.Contains("\\") ||
                                constant.Key.Contains("*") || (constant.Key.Length > 0 && char.IsDigit(constant.Key[0])))
                            {
                                name1 = $"'{constant.Key}'";
                            }
                            
                            sink.__nabfbd10daf8965c8860b3582(type, name1, constant.Value.dak(), false, (Action<AnnotationOptions>)null, (Action<IAnnotationTarget>)null);
                        }
                    }
                    
                    // Add the default value as an untyped member
                    if (!refInfo.ftg() && !string.IsNullOrEmpty(refInfo.ftf())) 
                    {
                        sink.__nabfbd10daf8965c8860b3582(typeof(object), refInfo.ftf(), default(bool?), false, (Action<AnnotationOptions>)null, (Action<IAnnotationTarget>)null);
                    }
                });
            }
        }, out ComponentReference reference);

        // All three maps take the same key, so the resolved, value and definition maps stay in
        // step for this schema.
        conversionContext.ResolvedReferences[property.Key] = reference;
        conversionContext.SchemaValues[property.Key] = (BindingInfo)reference;
        conversionContext.SchemaDefinitions[property.Key] = property;
    }

    /// <summary>
    /// Gets the type from OpenAPI type string
    /// </summary>
    /// <param name="type">OpenAPI type string</param>
    /// <returns>C# type</returns>
    private Type GetClrType(PropertyDefinition type)
    {
        // Convert OpenAPI type to C# type
        return type.dai()?.ToLower() switch
        {
            "string" => typeof(string),
            "integer" or "number" => typeof(int), // Default to int for both
            "boolean" => typeof(bool),
            "array" => typeof(object[]), // Generic array
            _ => typeof(object) // Default fallback
        };
    }
    }
}
