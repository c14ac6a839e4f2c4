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
        /// <param name="conversionContext">Type manager</param>
        /// <param name="namingConvention">Naming convention</param>
        public PropertySchemaResolver(ConversionContext conversionContext, IDiagnostics namingConvention)
    {
        this.conversionContext = conversionContext;
        this.namingConvention = namingConvention;
    }

    /// <summary>
        /// Initializes referenced type schemas directly
        /// </summary>
        /// <param name="definition">Generation context</param>
        /// <param name="property">Schema of the property</param>
        /// <param name="refInfo">Reference information</param>
        /// <param name="options">Client options</param>
    public void ResolveProperty(IGenerationContext definition, SchemaNode property, GenericComponentFinder.ComponentDefinition refInfo, ClientOptionsBase options)
    {
        var name = namingConvention.ToTypeName(property.Name);

        ((IGenericTypeWriter<IGenerationContext>)definition).AddGenericType(name, (IEnumBuilder builder) =>
        {
            // A default is written into the type parameter only when TypesProperty holds and a default name
            // is given.
            if (refInfo.TypesProperty && !string.IsNullOrEmpty(refInfo.PropertyName))
            {
                // Type parameter with a required default value
                ((IEnumSetter<IEnumBuilder>)builder).Configure((ITypeNameWriter typeWriter) =>
                    typeWriter.AddTypeParameter("T", (IRequiredWriter required) =>
                        required.AddDefault(refInfo.PropertyName, default(bool?))));
            }
            else
            {
                // Plain type parameter
                ((IEnumSetter<IEnumBuilder>)builder).Configure((ITypeNameWriter typeWriter) =>
                    typeWriter.AddTypeParameter("T", (string)null));
            }

            if (property.Object?.Properties != null)
            {
                ((IMemberSetter<IEnumBuilder>)builder).Configure((IAnnotationSink sink) =>
                {
                    foreach (var member in property.Object.Properties)
                    {
                        // The member matching the default name is skipped here; if TypesProperty is false it
                        // is added again below as an untyped member.
                        if (member.Key != refInfo.PropertyName)
                        {
                            var type = GetClrType(member.Value);
                            var memberName = member.Key;
                            
                            // Handle names with special characters
                            if (member.Key.Contains("@") || member.Key.Contains(".") ||
                                member.Key.Contains("-") || member.Key.Contains(" ") ||
                                member.Key.Contains("/") || member.Key.Contains("\\") ||
                                member.Key.Contains("*") || (member.Key.Length > 0 && char.IsDigit(member.Key[0])))
                            {
                                memberName = $"'{member.Key}'";
                            }
                            
                            sink.AddProperty(type, memberName, member.Value.IsNullable(), false, null, null);
                        }
                    }
                    
                    // Add the default value as an untyped member
                    if (!refInfo.TypesProperty && !string.IsNullOrEmpty(refInfo.PropertyName)) 
                    {
                        sink.AddProperty(typeof(object), refInfo.PropertyName, default(bool?), false, null, null);
                    }
                });
            }
        }, out ComponentReference reference);

        // All three maps take the same key, so the resolved, value and definition maps stay in
        // step for this schema.
        conversionContext.ResolvedReferences[property.Key] = reference;
        conversionContext.SchemaValues[property.Key] = reference;
        conversionContext.SchemaDefinitions[property.Key] = property;
    }

    /// <summary>
    /// Gets the type from OpenAPI type string
    /// </summary>
    /// <param name="property">Property of an OpenAPI type</param>
    /// <returns>C# type</returns>
    private Type GetClrType(PropertyDefinition property)
    {
        // Convert OpenAPI type to C# type
        return property.TypeName()?.ToLower() switch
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
