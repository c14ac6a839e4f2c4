/*
 * Names each property by converting its reflected name to PascalCase through the name converter;
 * the owner type argument is not used.
 */
using System;
using System.Reflection;
using App.Metadata;
using App.Services;

namespace CodeGeneration
{
    internal class PropertyNameResolver : IPropertyNameResolver
    {
        private readonly INameConverter nameConverter;
        public PropertyNameResolver(INameConverter nameConverter)
        {
            this.nameConverter = nameConverter;
        }
        public string GetPropertyName(Type type, PropertyInfo property)
        {
            return nameConverter.ToPascalCase(property.Name);
        }
    }
}
