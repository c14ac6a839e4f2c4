/*
 * Turns a schema's type descriptors into one type definition, written to a module as a line or a
 * template. TryEmit registers each descriptor in a per-call table under a generated placeholder
 * key; named descriptors add only their label as a member name. It then renders either a custom
 * union from per-descriptor flags or an interface listing those names, and attaches the table as
 * template parameters when it is non-empty. Nullable states take a separate path that asks the
 * generation sink for members instead of using the descriptors. Initialize must run first for
 * arrays and dictionaries to get real collection types; without it they are stored as object.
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
    /// Emitter for schema type definitions
    /// </summary>
    internal class SchemaEmitter : ISchemaEmitter
    {
        /// <summary>
        /// Receives the generation context in Initialize and supplies members for nullable states.
        /// </summary>
        private readonly IGenerationSink generationSink;
        private readonly EmitOptions emitOptions;
        /// <summary>
        /// Null until Initialize runs; RegisterDescriptor checks it before building array or
        /// dictionary types.
        /// </summary>
        private IGenerationContext? generationContext;

        /// <summary>
        /// Initializes a new instance of the SchemaEmitter class
        /// </summary>
        /// <param name="generationSink">Generation sink instance</param>
        /// <param name="emitOptions">Emit options instance</param>
        public SchemaEmitter(IGenerationSink generationSink, EmitOptions emitOptions)
        {
            this.generationSink = generationSink;
            this.emitOptions = emitOptions;
        }

        /// <summary>
        /// Sets the generation context
        /// </summary>
        /// <param name="generationContext">Generation context instance</param>
        public void Initialize(IGenerationContext generationContext)
        {
            this.generationContext = generationContext;
            // The sink is given the same context for building array types.
            generationSink.SetArrayTypeBuilder(generationContext);
        }

        /// <summary>
        /// Tries to emit a type definition for the schema
        /// </summary>
        /// <param name="module">Target module</param>
        /// <param name="state">Schema information</param>
        /// <returns>Whether a type definition was emitted</returns>
        public bool TryEmit(IModuleOptions module, VisitState state)
        {
            // Nullable states ignore state.Properties and take their members from the sink.
            if (state.IsNullable)
                return TryEmitCircular(module, state);

            // Maps placeholder key to bound value (binding, converted scope, CLR type or
            // collection reference) for this call only; its Count numbers each new key.
            var references = new Dictionary<string, object>();
            var addedValues = new List<string>();
            // Collapses repeated names, e.g. two Named descriptors with the same label yield one
            // member; placeholder keys are distinct among themselves because each takes the
            // current table size.
            var valueNames = new HashSet<string>();

            // Register each descriptor and collect its type name
            foreach (var descriptor in state.Properties)
            {
                // Only a Named descriptor with a null or empty label yields no name; every other
                // kind returns a key.
                var valueName = RegisterDescriptor(descriptor, references);
                if (!string.IsNullOrEmpty(valueName))
                {
                    valueNames.Add(valueName);
                }
            }
            addedValues.AddRange(valueNames);

            // Returns false without writing anything when no descriptor produced a name.
            if (addedValues.Any())
            {
                string typeText;
                // The custom union is tried first. Its names come from GetDescriptorName, not from
                // the placeholder keys, so converted, array and dictionary descriptors are absent
                // from it.
                if (emitOptions.SupportsCustomUnions())
                {
                    IReadOnlyList<ReferenceInfo> referenceInfos = BuildReferenceInfos(state.Properties, references);
                    var customText = emitOptions.RenderCustomUnion(state.Name, referenceInfos);
                    // A null result falls back to the interface form; a non-null one is written as
                    // a plain line with no template parameters attached.
                    if (customText != null)
                    {
                        module.AddLine(customText);
                        return true;
                    }
                }

                // Here the member names are the placeholder keys and labels, e.g. a Bound
                // descriptor plus a Named "string" give the names "$ref0" and "string".
                typeText = emitOptions.RenderInterface(state.Name, addedValues);
                // Template parameters are attached only when at least one placeholder exists; a
                // definition made only of labels is written as a plain line.
                if (references.Any())
                {
                    module.AddTemplate(typeText,
                        (ITemplateParameters destination) => WriteReferences(destination, references));
                }
                else
                {
                    module.AddLine(typeText);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds reference information for each named descriptor
        /// </summary>
        /// <param name="descriptors">Type descriptors</param>
        /// <param name="references">Registered references</param>
        /// <returns>Reference information list</returns>
        private List<ReferenceInfo> BuildReferenceInfos(List<TypeDescriptor> descriptors, Dictionary<string, object> references)
        {
            var result = new List<ReferenceInfo>();

            foreach (var descriptor in descriptors)
            {
                // Descriptors without a name (converted, array, dictionary, or a missing type or
                // label) get no entry, so the result can be shorter than the input or empty.
                var valueName = GetDescriptorName(descriptor);
                if (!string.IsNullOrEmpty(valueName))
                {
                    var info = new ReferenceInfo();
                    info.Name = valueName;
                    info.IsOptional = descriptor.GetIsOptional();
                    info.IsCollection = descriptor.GetIsCollection();
                    // Built-in and custom are decided separately, so a descriptor can be neither,
                    // e.g. a required Bound descriptor gives false for both.
                    info.IsBuiltIn = IsBuiltInType(descriptor);
                    info.IsCustom = IsCustomType(descriptor);
                    info.IsWritable = !descriptor.GetIsReadOnly();

                    result.Add(info);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the name of the descriptor
        /// </summary>
        /// <param name="descriptor">Type descriptor</param>
        /// <returns>The name of the descriptor or null if no name can be determined</returns>
        private string? GetDescriptorName(TypeDescriptor descriptor)
        {
            // Bound descriptors are named by their reference string and Type descriptors by the
            // CLR type's short Name, e.g. typeof(Guid) gives "Guid".
            return descriptor.GetKind() switch
            {
                DescriptorKind.Bound => descriptor.GetReference(),
                DescriptorKind.Type => descriptor.GetTargetType()?.Name,
                DescriptorKind.Named => descriptor.GetLabel(),
                DescriptorKind.Converted => null,
                DescriptorKind.Array => null,
                DescriptorKind.Dictionary => null,
                _ => null
            };
        }

        /// <summary>
        /// Determines if the descriptor denotes a built-in type
        /// </summary>
        /// <param name="descriptor">Type descriptor</param>
        /// <returns>Whether the descriptor denotes a built-in type</returns>
        private bool IsBuiltInType(TypeDescriptor descriptor)
        {
            // Only Type and Named descriptors can be built-in; Bound ones never are.
            return descriptor.GetKind() switch
            {
                DescriptorKind.Type => descriptor.GetTargetType() != null && IsStandardType(descriptor.GetTargetType()!),
                DescriptorKind.Named => IsBuiltInTypeName(descriptor.GetLabel() ?? string.Empty),
                _ => false
            };
        }

        /// <summary>
        /// Determines if the descriptor denotes a custom type
        /// </summary>
        /// <param name="descriptor">Type descriptor</param>
        /// <returns>Whether the descriptor denotes a custom type</returns>
        private bool IsCustomType(TypeDescriptor descriptor)
        {
            // Required descriptors are never reported as custom, whatever their kind.
            if (descriptor.GetIsRequired())
                return false;

            // A Named descriptor is custom whenever its label is not a built-in name. That
            // includes a null label, which is checked as an empty string and so counts as not
            // built-in.
            return descriptor.GetKind() switch
            {
                DescriptorKind.Bound => descriptor.GetBinding() != null,
                DescriptorKind.Type => descriptor.GetTargetType() != null && !IsStandardType(descriptor.GetTargetType()!),
                DescriptorKind.Named => !IsBuiltInTypeName(descriptor.GetLabel() ?? string.Empty),
                _ => false
            };
        }

        /// <summary>
        /// Checks if the type is a standard .NET type
        /// </summary>
        /// <param name="type">Type to check</param>
        /// <returns>Whether the type is a standard .NET type</returns>
        private static bool IsStandardType(Type type)
        {
            // Exact type equality: another numeric type such as short, or a type like int[], is
            // not standard, whereas byte[] and object are.
            return type == typeof(string) ||
                   type == typeof(int) ||
                   type == typeof(int?) ||
                   type == typeof(long) ||
                   type == typeof(long?) ||
                   type == typeof(double) ||
                   type == typeof(double?) ||
                   type == typeof(float) ||
                   type == typeof(float?) ||
                   type == typeof(bool) ||
                   type == typeof(bool?) ||
                   type == typeof(decimal) ||
                   type == typeof(decimal?) ||
                   type == typeof(DateTime) ||
                   type == typeof(DateTime?) ||
                   type == typeof(DateTimeOffset) ||
                   type == typeof(DateTimeOffset?) ||
                   type == typeof(Guid) ||
                   type == typeof(Guid?) ||
                   type == typeof(byte[]) ||
                   type == typeof(object);
        }

        /// <summary>
        /// Checks if the value corresponds to a built-in type
        /// </summary>
        /// <param name="value">Value to check</param>
        /// <returns>Whether the value corresponds to a built-in type</returns>
        private static bool IsBuiltInTypeName(string? value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            // Matching is case-insensitive, e.g. "Int64" and "DateTime" lower to listed names; the
            // empty check above means the null-conditional never yields null here.
            var lowerValue = value?.ToLowerInvariant();

            return lowerValue switch
            {
                "string" => true,
                "int" => true,
                "int32" => true,
                "int64" => true,
                "integer" => true,
                "long" => true,
                "float" => true,
                "float32" => true,
                "float64" => true,
                "double" => true,
                "number" => true,
                "bool" => true,
                "boolean" => true,
                "any" => true,
                "interface{}" => true,
                "object" => true,
                "time.time" => true,
                "datetime" => true,
                "[]byte" => true,
                "byte[]" => true,
                _ => false
            };
        }

        /// <summary>
        /// Registers a handler that writes the entries of the build result
        /// </summary>
        /// <param name="file">File definition</param>
        /// <param name="result">Build result</param>
        public void RegisterHandler(FileDefinition file, BuildResult result)
        {
            // No handler is registered when the result has no flags.
            if (!result.GetFlags().Any())
                return;

            ((IHandlerRegistry<FileDefinition>)file).Configure((IModuleOptions module) =>
            {
                // Flags are read again when the handler runs, and each flag's import lines are
                // written in flag order.
                foreach (var key in result.GetFlags())
                {
                    foreach (var line in emitOptions.GetImports(key))
                    {
                        module.AddLine(line);
                    }
                }
            });
        }

        /// <summary>
        /// Registers the descriptor and returns the name under which it is referenced
        /// </summary>
        /// <param name="descriptor">Type descriptor</param>
        /// <param name="references">Registered references</param>
        /// <returns>The reference key or type name</returns>
        private string? RegisterDescriptor(TypeDescriptor descriptor, Dictionary<string, object> references)
        {
            // Every kind but Named adds one table entry and returns its key; arrays and
            // dictionaries also add one for their element first.
            switch (descriptor.GetKind())
            {
                case DescriptorKind.Bound:
                    {
                        // Keys are numbered by the table's current size whatever their prefix, so
                        // entries are numbered 0, 1, 2 in insertion order.
                        var key = string.Format("$ref{0}", references.Count);
                        references[key] = descriptor.GetBinding();
                        return key;
                    }
                case DescriptorKind.Converted:
                    {
                        var key = string.Format("$ref{0}", references.Count);
                        references[key] = descriptor.GetScope();
                        return key;
                    }
                case DescriptorKind.Type:
                    {
                        var key = string.Format("$ref{0}", references.Count);
                        references[key] = descriptor.GetTargetType();
                        return key;
                    }
                case DescriptorKind.Array:
                    {
                        // The element is registered first and its entry stays in the table. With
                        // an empty table, an array of a Type element stores "$ref0" for the
                        // element and "$array1" for the array, and only "$array1" becomes a member
                        // name.
                        if (descriptor.GetItem() != null && generationContext != null)
                        {
                            var itemKey = RegisterDescriptor(descriptor.GetItem(), references);
                            // A Named element's label is not a table key unless it happens to
                            // equal one, so an array of a labelled type falls through to the
                            // object-element form.
                            if (references.TryGetValue(itemKey, out var item))
                            {
                                ArrayItemReference arrayType;
                                // Bindings and CLR types each use their own overload; any other
                                // element value, such as a converted scope or a nested collection
                                // reference, is built as an array of object.
                                if (item is BindingInfo binding)
                                    generationContext.GetArrayType(binding, out arrayType);
                                else if (item is Type itemType)
                                    generationContext.GetArrayType(itemType, out arrayType);
                                else
                                    generationContext.GetArrayType(typeof(object), out arrayType);

                                var arrayKey = string.Format("$array{0}", references.Count);
                                references[arrayKey] = arrayType;
                                return arrayKey;
                            }
                        }

                        // Reached when there is no element or the element's value was not found in
                        // the table.
                        if (generationContext != null)
                        {
                            generationContext.GetArrayType(typeof(object), out ArrayItemReference unknownArray);
                            var unknownKey = string.Format("$unknown{0}", references.Count);
                            references[unknownKey] = unknownArray;
                            return unknownKey;
                        }

                        // Without Initialize there is no context to build a collection type, so a
                        // plain object type is stored instead.
                        var fallbackKey = string.Format("$unknown{0}", references.Count);
                        references[fallbackKey] = typeof(object);
                        return fallbackKey;
                    }
                case DescriptorKind.Dictionary:
                    {
                        // Dictionary keys are always string; only the value type varies, chosen
                        // the same way as array elements.
                        if (descriptor.GetElement() != null && generationContext != null)
                        {
                            var valueKey = RegisterDescriptor(descriptor.GetElement(), references);
                            if (references.TryGetValue(valueKey, out var value))
                            {
                                DictionaryItemReference dictionaryType;
                                if (value is BindingInfo binding)
                                    generationContext.GetDictType(typeof(string), binding, out dictionaryType);
                                else if (value is Type valueType)
                                    generationContext.GetDictType(typeof(string), valueType, out dictionaryType);
                                else
                                    generationContext.GetDictType(typeof(string), typeof(object), out dictionaryType);

                                // The value's entry stays in the table too; with an empty table a
                                // Bound value gives "$ref0" and then "$dict1".
                                var dictionaryKey = string.Format("$dict{0}", references.Count);
                                references[dictionaryKey] = dictionaryType;
                                return dictionaryKey;
                            }
                        }

                        if (generationContext != null)
                        {
                            generationContext.GetDictType(typeof(string), typeof(object), out DictionaryItemReference unknownDictionary);
                            var unknownKey = string.Format("$unknown{0}", references.Count);
                            references[unknownKey] = unknownDictionary;
                            return unknownKey;
                        }

                        var fallbackKey = string.Format("$unknown{0}", references.Count);
                        references[fallbackKey] = typeof(object);
                        return fallbackKey;
                    }
                case DescriptorKind.Named:
                    // Labels are returned without a table entry, so they appear as literal names
                    // and get no template parameter.
                    return descriptor.GetLabel();
                default:
                    {
                        // Unrecognised kinds are registered as object.
                        var key = string.Format("$ref{0}", references.Count);
                        references[key] = typeof(object);
                        return key;
                    }
            }
        }

        /// <summary>
        /// Emits a type definition for a schema with a circular reference
        /// </summary>
        /// <param name="module">Target module</param>
        /// <param name="state">Schema information</param>
        /// <returns>Whether a type definition was emitted</returns>
        private bool TryEmitCircular(IModuleOptions module, VisitState state)
        {
            // The comment line is written before knowing whether any members exist, so it appears
            // even when this returns false.
            module.AddLine(emitOptions.RenderComment("Circular reference detected in " + state.Name));

            var addedValues = new List<string>();
            var references = new Dictionary<string, object>();
            // The sink fills both the member names and the reference table from the schema itself;
            // the custom-union path is not tried here.
            generationSink.AppendUnionMembers(state.Schema, addedValues, references);

            if (addedValues.Any())
            {
                var typeText = emitOptions.RenderInterface(state.Name, addedValues);
                if (references.Any())
                {
                    module.AddTemplate(typeText,
                        (ITemplateParameters destination) => WriteReferences(destination, references));
                }
                else
                {
                    module.AddLine(typeText);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the registered references to the destination
        /// </summary>
        /// <param name="destination">Destination writer</param>
        /// <param name="references">Registered references</param>
        private static void WriteReferences(ITemplateParameters destination, Dictionary<string, object> references)
        {
            // Array and dictionary item references are bindings and are written by the first
            // case; values of other kinds match no case here and are not written.
            foreach (var reference in references)
            {
                switch (reference.Value)
                {
                    case BindingInfo binding:
                        destination.AddReference(reference.Key, binding);
                        break;
                    case ConvertedValue value:
                        destination.AddValue(reference.Key, value);
                        break;
                    case Type type:
                        destination.AddType(reference.Key, type);
                        break;
                }
            }
        }
    }
}
