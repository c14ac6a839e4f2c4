/*
 * Turns a reflected property of a model type into an indented declaration string. Entity and
 * relation properties go to their own builders and plain properties go through
 * CreatePropertyModel. Each path fills a PropertyModel, lets the code renderer produce the text,
 * then indents every non-empty line with the owner type's indentation. Optionality, navigation
 * templates and member annotations come from the owner's BuilderContext when the owner is a
 * ModelType with a context; otherwise they stay false or null. For plain properties,
 * ResolveMappedType picks the type name from the mapper or the type name builder and also chooses
 * the initializer kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App.Bindings;
using App.Metadata;
using App.Services;
using Builders;

namespace CodeGeneration
{
    internal class PropertyMetadataBuilder : IPropertyDeclarationBuilder
    {
        private readonly IIndentationProvider indentationProvider;
        private readonly IPropertyNameResolver propertyNameResolver;
        private readonly IRequirementChecker requirementChecker;
        private readonly ITypeNameBuilder typeNameBuilder;
        private readonly ITypeNameProvider typeNameProvider;
        private readonly IKnownTypeRegistry knownTypes;
        private readonly ITypeMapper typeMapper;
        private readonly ICodeRenderer codeRenderer;
        private readonly FeatureOptions options;
        private readonly IAnnotationRenderer annotationRenderer;
        public PropertyMetadataBuilder(IIndentationProvider indentationProvider, IPropertyNameResolver propertyNameResolver, IRequirementChecker requirementChecker, ITypeNameBuilder typeNameBuilder, ITypeNameProvider typeNameProvider, IKnownTypeRegistry knownTypes, ITypeMapper typeMapper, ICodeRenderer codeRenderer, FeatureOptions options, IAnnotationRenderer annotationRenderer)
        {
            this.indentationProvider = indentationProvider;
            this.propertyNameResolver = propertyNameResolver;
            this.requirementChecker = requirementChecker;
            this.typeNameBuilder = typeNameBuilder;
            this.typeNameProvider = typeNameProvider;
            this.knownTypes = knownTypes;
            this.typeMapper = typeMapper;
            this.codeRenderer = codeRenderer;
            this.options = options;
            this.annotationRenderer = annotationRenderer;
        }
        public string FormatTypeName(Type type)
        {
            return typeNameBuilder.BuildTypeName(type);
        }
        public string BuildPropertyDeclaration(Type type, PropertyInfo property)
        {
            // Entity and relation properties are checked first. They supply a type name or
            // template rather than a CLR property type, so their models get a null PropertyType
            // and never reach the reflection-based mapping.
            if (property is EntityPropertyInfo entity) return BuildEntityDeclaration(type, entity);
            if (property is RelationPropertyInfo relation) return BuildRelationDeclaration(type, relation);
            PropertyModel model = CreatePropertyModel(type, property);
            string indentation = indentationProvider.GetIndentation(type);
            string rendered = codeRenderer.RenderProperty(model);
            return PrefixLines(rendered, indentation);
        }
        private PropertyModel CreatePropertyModel(Type type, PropertyInfo property)
        {
            PropertyClosure closure = new()
            {
                targetProperty = property
            };
            string name = propertyNameResolver.GetPropertyName(type, closure.targetProperty);
            Type propertyType = closure.targetProperty.PropertyType;
            // isInterface describes the owning type, not the property's type; when the owner is an
            // interface, no initializer is ever required.
            bool isInterface = IsInterfaceSafe(type);
            bool isInherited = false;
            // Marked inherited when the base type has any public property with the same name,
            // whatever that property's type.
            if (type.BaseType != null && type.BaseType.GetProperties().Any(closure.HasSameName))
            {
                isInherited = true;
            }
            bool isOptional = false;
            NavigationInfo navigation = null;
            List<string> annotations = null;
            if (type is ModelType modelType && modelType.Context != null)
            {
                // The option is matched by the PropertyInfo itself, while the descriptors below
                // are matched by name ignoring case.
                PropertyOption option = modelType.Context.PropertyOptions.FirstOrDefault(closure.MatchesTargetProperty);
                if (option != null) isOptional = option.IsOptional;
                navigation = FindNavigation(modelType.Context, closure.targetProperty.Name);
                annotations = GetMemberAnnotations(modelType.Context, closure.targetProperty.Name);
            }
            // A resolved name ending in "?" marks the property nullable, which makes it optional
            // and suppresses any initializer.
            bool isNullable = name.EndsWith("?");
            bool isRequired = requirementChecker.IsRequired(type, closure.targetProperty);
            var mapped = ResolveMappedType(type, propertyType, isRequired, isNullable, isInterface);
            string typeName = mapped.Item1;
            InitializerKind initializerKind = mapped.Item2;
            // A type TypeHelper calls nullable counts as a nullable value unless the mapper treats
            // it as a value type with a default, the same test as IsMappedValueType.
            bool isNullableValue = TypeHelper.IsNullable(propertyType) && !IsMappedValueType(propertyType);
            bool hasDescriptor = false;
            bool isDescriptorOptional = false;
            if (type is ModelType describedType && describedType.Context != null)
            {
                PropertyDescriptor descriptor = describedType.Context.PropertyDescriptors.FirstOrDefault(closure.HasSameNameIgnoreCase);
                hasDescriptor = descriptor != null;
                isDescriptorOptional = descriptor != null && descriptor.IsOptional;
            }
            PropertyModel model = new PropertyModel();
            model.Id = name;
            model.Type = typeName;
            // Any one of the four flags makes the property optional, so an option with IsOptional
            // false cannot override a trailing "?" or a nullable type.
            model.IsOptional = isOptional | isNullable | isNullableValue | isDescriptorOptional;
            model.IsInherited = isInherited;
            model.IsInterface = isInterface;
            // An initializer is requested only when the property is required, not nullable by
            // name, owned by a non-interface type, and given a kind other than None.
            model.RequiresInitializer = isRequired && !isNullable && !isInterface && initializerKind != InitializerKind.None;
            model.InitializerKind = initializerKind;
            model.IsNullableValue = isNullableValue;
            model.TypeNameFormatter = FormatTypeName;
            model.PropertyType = propertyType;
            model.OwnerType = type;
            model.Navigation = navigation;
            model.CustomAttributes = annotations;
            model.HasDescriptor = hasDescriptor;
            return model;
        }
        /// <summary>
        /// Returns the type name and the initializer kind it needs; checks run in a fixed order and
        /// the first that applies wins. The order is mappable types, collections, arrays,
        /// Dictionary or IDictionary, registered known types, then everything else. A kind other
        /// than None needs needsDefault. Example: a required property without "?" on a class owner,
        /// whose type the mapper cannot map but TypeHelper calls a collection, gets (mapped name,
        /// EmptyList); on an interface owner it gets (mapped name, None).
        /// </summary>
        private (string, InitializerKind) ResolveMappedType(Type owner, Type propertyType, bool isRequired, bool isNullable, bool isInterface)
        {
            bool canMap = typeMapper.CanMap(propertyType);
            bool needsDefault = isRequired && !isNullable && !isInterface;
            if (canMap)
            {
                string mappedName = typeMapper.MapTypeName(propertyType);
                // Mapped types get Default only when the mapper calls them value types and the
                // requirement checker knows a default for them; other mapped types never get an
                // initializer.
                bool hasValueDefault = typeMapper.IsValueType(propertyType) && requirementChecker.HasDefaultValue(propertyType);
                return (mappedName, needsDefault & hasValueDefault ? InitializerKind.Default : InitializerKind.None);
            }
            if (TypeHelper.IsCollection(propertyType))
            {
                string collectionName = typeMapper.MapTypeName(propertyType);
                return (collectionName, needsDefault ? InitializerKind.EmptyList : InitializerKind.None);
            }
            // Arrays and dictionaries are named by the mapper even though CanMap returned false
            // for them.
            if (propertyType.IsArray && propertyType.GetElementType() != null)
            {
                string arrayName = typeMapper.MapTypeName(propertyType);
                return (arrayName, needsDefault ? InitializerKind.EmptyList : InitializerKind.None);
            }
            if (propertyType.IsGenericType)
            {
                if (propertyType.GetGenericTypeDefinition() == typeof(Dictionary<,>) || propertyType.GetGenericTypeDefinition() == typeof(IDictionary<,>))
                {
                    string mapName = typeMapper.MapTypeName(propertyType);
                    return (mapName, needsDefault ? InitializerKind.EmptyMap : InitializerKind.None);
                }
            }
            // Generic types are looked up by their generic definition, so a registered open
            // generic matches every construction of it.
            if (knownTypes.GetKnownTypes().Contains(propertyType.IsGenericType ? propertyType.GetGenericTypeDefinition() : propertyType))
            {
                // When TypeHelper calls a generic known type nullable, the name is built from its
                // first type argument with no initializer; enums get no initializer either.
                if (TypeHelper.IsNullable(propertyType) && propertyType.IsGenericType)
                {
                    Type underlyingType = propertyType.GenericTypeArguments.First();
                    return (typeNameBuilder.BuildTypeName(underlyingType), InitializerKind.None);
                }
                string knownName = typeNameBuilder.BuildTypeName(propertyType);
                if (propertyType.IsEnum)
                {
                    return (knownName, InitializerKind.None);
                }
                return (knownName, needsDefault ? InitializerKind.Default : InitializerKind.None);
            }
            string typeName = typeNameBuilder.BuildTypeName(propertyType);
            return (typeName, needsDefault ? InitializerKind.Default : InitializerKind.None);
        }
        private bool IsMappedValueType(Type type)
        {
            // Same condition as hasValueDefault in ResolveMappedType, so a type passing it is
            // treated as a value type with a default rather than as a nullable value.
            return typeMapper.CanMap(type) && typeMapper.IsValueType(type) && requirementChecker.HasDefaultValue(type);
        }
        private static bool IsInterfaceSafe(Type type)
        {
            // Falls back to false when the Type implementation does not support IsInterface.
            try { return type.IsInterface; }
            catch (NotSupportedException) { return false; }
        }
        private string BuildEntityDeclaration(Type type, EntityPropertyInfo property)
        {
            EntityClosure closure = new()
            {
                entity = property
            };
            string name = propertyNameResolver.GetPropertyName(type, closure.entity);
            string indentation = indentationProvider.GetIndentation(type);
            bool isInterface = IsInterfaceSafe(type);
            bool isOptional = false;
            NavigationInfo navigation = null;
            List<string> annotations = null;
            if (type is ModelType modelType && modelType.Context != null)
            {
                EntityPropertyOption option = modelType.Context.EntityProperties.FirstOrDefault(closure.IsEntityProperty);
                if (option != null) isOptional = option.IsOptional;
                navigation = FindNavigation(modelType.Context, closure.entity.Name);
                annotations = GetMemberAnnotations(modelType.Context, closure.entity.Name);
            }
            // A null IsRequired is treated as not required.
            bool isRequired = closure.entity.IsRequired.GetValueOrDefault();
            InitializerKind initializerKind = InitializerKind.None;
            string initializerValue = null;
            if (isRequired && !isInterface)
            {
                // With UseCustomDefaults, the entity's type name itself becomes the literal
                // initializer value; otherwise the renderer picks an initializer kind from that
                // type name.
                if (options.UseCustomDefaults)
                {
                    initializerKind = InitializerKind.Literal;
                    initializerValue = closure.entity.TypeName;
                }
                else
                {
                    initializerKind = codeRenderer.GetInitializer(closure.entity.TypeName);
                }
            }
            PropertyModel model = new PropertyModel();
            model.Id = name;
            // The entity's type name is used as written, with no mapping and no "?" or descriptor
            // handling, so optionality comes only from a matching EntityPropertyOption.
            model.Type = closure.entity.TypeName;
            model.IsOptional = isOptional;
            model.IsInterface = isInterface;
            model.RequiresInitializer = isRequired && !isInterface;
            model.InitializerKind = initializerKind;
            model.InitializerValue = initializerValue;
            model.TypeNameFormatter = FormatTypeName;
            model.PropertyType = null;
            model.OwnerType = type;
            model.Navigation = navigation;
            model.CustomAttributes = annotations;
            string rendered = codeRenderer.RenderProperty(model);
            return PrefixLines(rendered, indentation);
        }
        private string BuildRelationDeclaration(Type type, RelationPropertyInfo property)
        {
            RelationClosure closure = new()
            {
                relation = property
            };
            string name = propertyNameResolver.GetPropertyName(type, closure.relation);
            string indentation = indentationProvider.GetIndentation(type);
            bool isInterface = IsInterfaceSafe(type);
            bool isOptional = false;
            NavigationInfo navigation = null;
            List<string> annotations = null;
            if (type is ModelType modelType && modelType.Context != null)
            {
                RelationPropertyOption option = modelType.Context.RelationProperties.FirstOrDefault(closure.IsRelationProperty);
                if (option != null) isOptional = option.IsOptional;
                navigation = FindNavigation(modelType.Context, closure.relation.Name);
                annotations = GetMemberAnnotations(modelType.Context, closure.relation.Name);
            }
            // The relation's type is its template with each import placeholder replaced, and the
            // same imports are passed on in the model.
            string typeName = ResolveImports(closure.relation.Template, closure.relation.Imports);
            bool isRequired = closure.relation.IsRequired.GetValueOrDefault();
            InitializerKind initializerKind = InitializerKind.None;
            if (isRequired && !isInterface)
            {
                initializerKind = codeRenderer.GetInitializer(typeName);
            }
            PropertyModel model = new PropertyModel();
            model.Id = name;
            model.Type = typeName;
            model.IsOptional = isOptional;
            model.IsInterface = isInterface;
            model.RequiresInitializer = isRequired && !isInterface;
            model.InitializerKind = initializerKind;
            model.TypeNameFormatter = FormatTypeName;
            model.PropertyType = null;
            model.OwnerType = type;
            model.Navigation = navigation;
            model.CustomAttributes = annotations;
            model.Imports = closure.relation.Imports;
            string rendered = codeRenderer.RenderProperty(model);
            return PrefixLines(rendered, indentation);
        }
        private string PrefixLines(string text, string prefix)
        {
            LinePrefixer prefixer = new()
            {
                prefix = prefix
            };
            // Null or empty text gives just the prefix, and single-line text gets the prefix once.
            if (string.IsNullOrEmpty(text))
            {
                return prefixer.prefix + text;
            }
            if (!text.Contains("\n") && !text.Contains("\r"))
            {
                return prefixer.prefix + text;
            }
            // "\r\n" is listed first so a CRLF pair counts as one break, not two. Lines are
            // rejoined with "\n" alone, so every line ending becomes LF; "a\r\n\r\nb" with prefix
            // "  " gives "  a\n\n  b".
            string[] lines = text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
            return string.Join("\n", lines.Select(prefixer.PrependPrefix));
        }
        private string ResolveImports(string template, List<ImportEntry> imports)
        {
            // Each import replaces every occurrence of its placeholder in turn, so a replacement
            // containing a later import's placeholder gets replaced again. Literal imports insert
            // their text, imports with a Type insert its built name, and any other import inserts
            // "any".
            string result = template;
            foreach (ImportEntry import in imports)
            {
                string replacement;
                if (import is LiteralImportEntry literal)
                {
                    replacement = literal.Literal;
                }
                else if (import.Type != null)
                {
                    replacement = typeNameBuilder.BuildTypeName(import.Type);
                }
                else
                {
                    replacement = "any";
                }
                result = result.Replace(import.Placeholder, replacement);
            }
            return result;
        }
        private NavigationInfo FindNavigation(BuilderContext context, string name)
        {
            NavigationClosure closure = new()
            {
                targetName = name
            };
            // Navigation entries are matched by exact, case-sensitive name and only the first
            // match is used; no match gives null.
            NavigationEntry entry = context.Navigations.FirstOrDefault(closure.HasTargetName);
            if (entry == null)
            {
                return null;
            }
            NavigationInfo navigation = new NavigationInfo();
            navigation.Template = entry.Template;
            navigation.Imports = entry.Imports;
            // A template whose imports are null or empty is copied unchanged into
            // ResolvedTemplate.
            if (entry.Imports != null && entry.Imports.Any())
            {
                navigation.ResolvedTemplate = ResolveNavigationImports(entry.Template, entry.Imports);
            }
            else
            {
                navigation.ResolvedTemplate = entry.Template;
            }
            return navigation;
        }
        private List<string> GetMemberAnnotations(BuilderContext context, string name)
        {
            MemberNameClosure closure = new()
            {
                memberName = name
            };
            MemberAnnotationEntry entry = context.MemberAnnotations.FirstOrDefault(closure.HasMemberName);
            // Returns null rather than an empty list when no entry matches or the entry has no
            // annotations.
            if (entry == null || !entry.Annotations.Any())
            {
                return null;
            }
            List<string> result = new List<string>();
            foreach (Annotation annotation in entry.Annotations)
            {
                // Each annotation is rendered with both renderer flags false.
                result.Add(annotationRenderer.Render(annotation, false, false));
            }
            return result;
        }
        /// <summary>
        /// Works like ResolveImports but also accepts deferred imports, whose resolver is invoked
        /// on every call, and falls back to "unknown" instead of "any". The literal and Type checks
        /// come first, so a deferred import that has a Type uses the built type name and its
        /// resolver is not called.
        /// </summary>
        private string ResolveNavigationImports(string template, List<ImportEntry> imports)
        {
            string result = template;
            foreach (ImportEntry import in imports)
            {
                string replacement;
                if (import is LiteralImportEntry literal)
                {
                    replacement = literal.Literal;
                }
                else if (import.Type != null)
                {
                    replacement = typeNameBuilder.BuildTypeName(import.Type);
                }
                else if (import is DeferredImportEntry deferred)
                {
                    replacement = deferred.Resolver.Invoke();
                }
                else
                {
                    replacement = "unknown";
                }
                result = result.Replace(import.Placeholder, replacement);
            }
            return result;
        }
        private sealed class PropertyClosure
        {
            public PropertyInfo targetProperty;
            public PropertyClosure()
            {
            }
            internal bool HasSameName(PropertyInfo property)
            {
                return property.Name == targetProperty.Name;
            }
            internal bool MatchesTargetProperty(PropertyOption option)
            {
                return option.Property == targetProperty;
            }
            internal bool HasSameNameIgnoreCase(PropertyDescriptor descriptor)
            {
                // Descriptor names match the property name ordinally, ignoring case.
                return descriptor.Name.Equals(targetProperty.Name, StringComparison.OrdinalIgnoreCase);
            }
        }
        private sealed class EntityClosure
        {
            public EntityPropertyInfo entity;
            public EntityClosure()
            {
            }
            internal bool IsEntityProperty(EntityPropertyOption option)
            {
                return option.Property == entity;
            }
        }
        private sealed class RelationClosure
        {
            public RelationPropertyInfo relation;
            public RelationClosure()
            {
            }
            internal bool IsRelationProperty(RelationPropertyOption option)
            {
                return option.Property == relation;
            }
        }
        private sealed class LinePrefixer
        {
            public string prefix;
            public LinePrefixer()
            {
            }
            internal string PrependPrefix(string line)
            {
                // Empty lines are returned unchanged so blank lines carry no trailing indentation.
                if (!string.IsNullOrEmpty(line))
                {
                    return prefix + line;
                }
                return line;
            }
        }
        private sealed class NavigationClosure
        {
            public string targetName;
            public NavigationClosure()
            {
            }
            internal bool HasTargetName(NavigationEntry entry)
            {
                return entry.Name == targetName;
            }
        }
        private sealed class MemberNameClosure
        {
            public string memberName;
            public MemberNameClosure()
            {
            }
            internal bool HasMemberName(MemberAnnotationEntry entry)
            {
                return entry.MemberName == memberName;
            }
        }
    }
}
