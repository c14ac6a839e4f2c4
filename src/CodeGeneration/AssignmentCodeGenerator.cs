/*
 * Generates constructor-body code as text. For each constructor parameter of a type, it emits one
 * assignment line for each matching bound property, from the parameter to a camel-cased field
 * named after that property. A GenerationContext holds the type, its constructor parameters and a
 * cached exclusion delegate for the whole call. A fresh InterfacePropertyMatcher judges each
 * property. A property matches when its current value on the binding source is among the binding's
 * values. An interface-typed property matches instead when it is the only property and parameter
 * of that interface type and no loaded assembly offers a concrete class for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using App.Metadata;
using App.Services;

namespace CodeGeneration
{
    internal class AssignmentCodeGenerator : IAssignmentGenerator
    {
        private readonly IParameterBindingProvider parameterBindings;
        private readonly IPropertyExclusionFilter exclusionFilter;
        private readonly IValueFormatter valueFormatter;
        private readonly IConstructorResolver constructorResolver;
        public AssignmentCodeGenerator(IParameterBindingProvider parameterBindings, IPropertyExclusionFilter exclusionFilter, IValueFormatter valueFormatter, IConstructorResolver constructorResolver)
        {
            this.parameterBindings = parameterBindings;
            this.exclusionFilter = exclusionFilter;
            this.valueFormatter = valueFormatter;
            this.constructorResolver = constructorResolver;
        }
        /// <summary>
        /// Returns an empty string for a null type. Otherwise lines follow parameter order, and
        /// within a parameter the order in which the binding lists its properties, so one parameter
        /// can give several lines or none.
        /// </summary>
        public string GenerateAssignments(Type type)
        {
            GenerationContext context = new()
            {
                owner = this,
                targetType = type
            };
            if (context.targetType == null) return string.Empty;
            context.constructorParameters = constructorResolver.GetConstructorParameters(context.targetType);
            StringBuilder builder = new();
            for (int index = 0; index < context.constructorParameters.Length; index++)
            {
                ParameterBinding binding = parameterBindings.GetBinding(context.targetType, index);
                // The exclusion predicate is built on first use and kept in the context, so later
                // parameters of the same call reuse it.
                var properties = binding.Properties.Where(context.propertyFilterDelegate ?? (context.propertyFilterDelegate = context.IsNotExcludedProperty));
                var parameter = context.constructorParameters[index];
                using (var enumerator = properties.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        InterfacePropertyMatcher matcher = new()
                        {
                            context = context
                        };
                        matcher.property = enumerator.Current;
                        // A non-interface property qualifies only by value: it is read from
                        // binding.Source and looked up in binding.Values. An interface-typed
                        // property skips that check and qualifies only through
                        // NeedsConcreteImplementation.
                        if ((!matcher.property.PropertyType.IsInterface && binding.Values.Contains(matcher.property.GetValue(binding.Source))) || matcher.NeedsConcreteImplementation())
                        {
                            // For a property OrderId and a parameter named orderId this appends
                            // "this.orderId = orderId;". The field name comes from the property
                            // and the right side from the parameter.
                            builder.AppendLine("this." + ToCamelCase(matcher.property.Name) + " = " + parameter.Name + ";");
                        }
                    }
                }
            }
            return builder.ToString();
        }
        /// <summary>
        /// Scans every loaded assembly for the first non-abstract class assignable to the type; an
        /// assembly whose GetTypes fails to load some types offers the ones it loaded, and any other
        /// exception gives null.
        /// </summary>
        private static Type FindConcreteImplementation(Type type)
        {
            ConcreteTypeMatcher matcher = new()
            {
                baseType = type
            };
            try { return AppDomain.CurrentDomain.GetAssemblies().SelectMany(AssemblyTypeLoader.assemblyTypesSelector ?? (AssemblyTypeLoader.assemblyTypesSelector = AssemblyTypeLoader.Instance.GetAssemblyTypes)).FirstOrDefault(matcher.IsConcreteSubtypeOf); }
            catch { return null; }
        }
        /// <summary>
        /// Lowers only the first character, so "URLPath" becomes "uRLPath".
        /// </summary>
        private static string ToCamelCase(string name)
        {
            return name.Substring(0, 1).ToLower() + name.Substring(1);
        }
        [Serializable]
        private sealed class AssemblyTypeLoader
        {
            /// <summary>
            /// Filled on first use with a delegate to the shared Instance and reused by every later
            /// scan.
            /// </summary>
            public static Func<Assembly, IEnumerable<Type>> assemblyTypesSelector;
            public static readonly AssemblyTypeLoader Instance = new();
            public AssemblyTypeLoader()
            {
            }
            internal IEnumerable<Type> GetAssemblyTypes(Assembly assembly)
            {
                try { return assembly.GetTypes(); }
                catch (ReflectionTypeLoadException exception) { return exception.Types.Where(type => type != null)!; }
            }
        }
        private sealed class GenerationContext
        {
            public AssignmentCodeGenerator owner;
            public Type targetType;
            public ParameterInfo[] constructorParameters;
            public Func<PropertyInfo, bool> propertyFilterDelegate;
            public GenerationContext()
            {
            }
            internal bool IsNotExcludedProperty(PropertyInfo property)
            {
                return !owner.exclusionFilter.IsExcluded(property);
            }
        }
        private sealed class InterfacePropertyMatcher
        {
            public PropertyInfo property;
            public GenerationContext context;
            public InterfacePropertyMatcher()
            {
            }
            /// <summary>
            /// True only for an interface-typed property whose declaring type has exactly one
            /// property of that interface type declared on the target type, where exactly one
            /// constructor parameter has that type and no concrete implementation is found; false
            /// in every other case.
            /// </summary>
            internal bool NeedsConcreteImplementation()
            {
                if (property.PropertyType.IsInterface)
                {
                    bool isSingleMatch;
                    if (property.DeclaringType != null)
                    {
                        isSingleMatch = property.DeclaringType.GetProperties().Count(HasSameTypeProperty) == 1;
                    }
                    else
                    {
                        isSingleMatch = false;
                    }
                    if (isSingleMatch && context.constructorParameters.Count(HasSameParameterType) == 1) return FindConcreteImplementation(property.PropertyType) == null;
                }
                return false;
            }
            internal bool HasSameTypeProperty(PropertyInfo other)
            {
                // Compares DeclaringType with the target type itself. When the property is
                // declared on a base type the count is zero and NeedsConcreteImplementation
                // returns false.
                return other.PropertyType == property.PropertyType && other.DeclaringType == context.targetType;
            }
            internal bool HasSameParameterType(ParameterInfo parameter)
            {
                return parameter.ParameterType == property.PropertyType;
            }
        }
        private sealed class ConcreteTypeMatcher
        {
            public Type baseType;
            public ConcreteTypeMatcher()
            {
            }
            internal bool IsConcreteSubtypeOf(Type candidate)
            {
                // A candidate must be neither an interface nor abstract, and the base type must be
                // assignable from it; an interface base type therefore never matches itself.
                return !candidate.IsInterface && !candidate.IsAbstract && baseType.IsAssignableFrom(candidate);
            }
        }
    }
}
