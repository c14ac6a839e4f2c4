/*
 * Builds the display name of a type, recursing through its type arguments. A Nullable<T> is
 * unwrapped first. Collections and arrays other than byte[] become their argument or element names
 * inside the mapper's collection delimiters, and dictionaries become key and value joined by the
 * map separator inside the map delimiters. Other generics become a base name followed by generic
 * delimiters, and non-generic types take the mapper's name when it can map them or the base name
 * otherwise. The owner type is passed unchanged to every nested call so the optional decorator can
 * use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.Bindings;
using App.Metadata;
using App.Services;

namespace CodeGeneration
{
    internal class TypeNameBuilder : ITypeNameBuilder
    {
        private readonly ITypeNameProvider typeNameProvider;
        private readonly IKnownTypeRegistry knownTypes;
        private readonly ITypeMapper typeMapper;
        private readonly ITypeNameDecorator nameDecorator;
        private readonly FeatureOptions options;
        public TypeNameBuilder(ITypeNameProvider typeNameProvider, IKnownTypeRegistry knownTypes, ITypeMapper typeMapper, FeatureOptions options)
        {
            this.typeNameProvider = typeNameProvider;
            this.knownTypes = knownTypes;
            this.typeMapper = typeMapper;
            this.options = options;
            // The decorator is the type mapper itself when it implements ITypeNameDecorator;
            // otherwise it stays null and names are used undecorated.
            nameDecorator = typeMapper as ITypeNameDecorator;
        }
        public string BuildTypeName(Type type)
        {
            return BuildTypeNameWithOwner(type, null);
        }
        public string BuildTypeNameWithOwner(Type type, Type ownerType)
        {
            StringBuilder builder = new();
            // Because every nested call passes through here, an int? argument at any depth is
            // named like int.
            Type actualType = Nullable.GetUnderlyingType(type) ?? type;
            AppendTypeName(actualType, builder, ownerType);
            return builder.ToString();
        }
        private void AppendTypeName(Type type, StringBuilder builder, Type ownerType = null)
        {
            TypeArgumentFormatter formatter = new()
            {
                builder = this,
                ownerType = ownerType
            };
            bool handled = false;
            if (TypeHelper.IsCollection(type))
            {
                handled = true;
                var delimiters = typeMapper.GetCollectionDelimiters();
                builder.Append(delimiters.Prefix);
                // Each argument goes back through BuildTypeNameWithOwner, so nested types follow
                // the same rules.
                builder.Append(string.Join(", ", type.GetGenericArguments().Select(formatter.FormatGenericArgument)));
                builder.Append(delimiters.Suffix);
            }
            else if (type.IsArray && type.GetElementType() != null && type.GetElementType() != typeof(byte))
            {
                Type elementType = type.GetElementType();
                handled = true;
                var delimiters = typeMapper.GetCollectionDelimiters();
                builder.Append(delimiters.Prefix);
                builder.Append(BuildTypeNameWithOwner(elementType, formatter.ownerType));
                builder.Append(delimiters.Suffix);
            }
            else if (IsDictionary(type))
            {
                handled = true;
                List<Type> arguments = type.GenericTypeArguments.ToList();
                var delimiters = typeMapper.GetMapDelimiters();
                string separator = typeMapper.GetMapSeparator();
                builder.Append(delimiters.Prefix);
                // For Dictionary<string, int?> this writes the map prefix, then the names of
                // string and int joined by the map separator, then the map suffix.
                builder.Append(string.Join(separator, arguments.Select(formatter.FormatDictionaryArgument)));
                builder.Append(delimiters.Suffix);
            }
            // Reached only for generic types that no branch above handled; the mapper's CanMap is
            // consulted only for non-generic types.
            if (type.IsGenericType && !handled)
            {
                List<Type> arguments = type.GenericTypeArguments.ToList();
                string name = GetBaseName(type);
                name = DecorateName(name, type, formatter.ownerType);
                builder.Append(name);
                // A generic type definition has no GenericTypeArguments, so it is written as its
                // bare name without delimiters.
                if (arguments.Any())
                {
                    builder.Append(typeMapper.GetGenericDelimiters().Prefix);
                }
                for (int index = 0; index < arguments.Count; index++)
                {
                    Type argument = arguments[index];
                    builder.Append(formatter.FormatGenericArgument(argument));
                    if (index < arguments.Count - 1)
                    {
                        builder.Append(", ");
                    }
                }
                if (arguments.Any())
                {
                    builder.Append(typeMapper.GetGenericDelimiters().Suffix);
                    return;
                }
            }
            else
            {
                if (typeMapper.CanMap(type) && !handled)
                {
                    builder.Append(typeMapper.MapTypeName(type));
                    return;
                }
                if (!handled)
                {
                    string name = GetBaseName(type);
                    name = DecorateName(name, type, formatter.ownerType);
                    builder.Append(name);
                }
            }
        }
        private string GetBaseName(Type type)
        {
            // UseQualifiedNames picks the provider's qualified name over its simple name.
            if (!options.UseQualifiedNames)
            {
                return typeNameProvider.GetSimpleName(type);
            }
            return typeNameProvider.GetQualifiedName(type);
        }
        private string DecorateName(string name, Type type, Type ownerType)
        {
            if (nameDecorator == null)
            {
                return name;
            }
            return nameDecorator.Decorate(name, type, ownerType);
        }
        private bool IsDictionary(Type type)
        {
            return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Dictionary<,>) || type.GetGenericTypeDefinition() == typeof(IDictionary<,>));
        }
        private sealed class TypeArgumentFormatter
        {
            public TypeNameBuilder builder;
            public Type ownerType;
            public TypeArgumentFormatter()
            {
            }
            internal string FormatGenericArgument(Type argument)
            {
                return builder.BuildTypeNameWithOwner(argument, ownerType);
            }
            internal string FormatDictionaryArgument(Type argument)
            {
                return builder.BuildTypeNameWithOwner(argument, ownerType);
            }
        }
    }
}
