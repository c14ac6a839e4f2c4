/*
 * Picks the named dictionary schemas out of a list of extracted schemas, plus the named object
 * schemas whose map values have a primitive type name, and turns them into type aliases.
 * Candidates that some union in the same list names as a member are all written into one shared
 * generated file. Each of these is recorded with its type name and that file, both in this class
 * and in the shared ConversionContext. The other candidates each become a standalone template
 * through the TypeTemplateBuilder and are kept in a second table. ToTypeName names the shared
 * aliases and is called both when writing and when recording, so the two names agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Descriptors;
using App.Setup;
using Builders;
using CodeGen;
using Facades;
using SchemaGeneration;

namespace App.Bindings
{
    /// <summary>
    /// Extracts named dictionary-like schemas into shared type definitions and records the resolved type names.
    /// </summary>
    internal class ModelTypeExtractor
    {
        /// <summary>
        /// Shared with the rest of the conversion. ExtractTypes writes schema resolutions, named
        /// types, reserved names and the shared file into it.
        /// </summary>
        private ConversionContext context;
        private EmitOptions emitOptions;
        private IGeneratorOptions generatorOptions;
        /// <summary>
        /// Maps a schema key to its alias name and generated file. It is filled only for
        /// union-referenced candidates, and every entry from one ExtractTypes call points at the
        /// same file.
        /// </summary>
        private readonly Dictionary<string, (string TypeName, FileOutput TypeDefinition)> resolvedTypes;
        /// <summary>
        /// Maps a schema key to the converted template, for standalone candidates whose value type
        /// the TypeTemplateBuilder could resolve.
        /// </summary>
        private readonly Dictionary<string, ConvertedValue> resolvedReferences;
        /// <summary>
        /// Resolves the value type of a schema and returns a writer that fills that type's
        /// placeholders; both the shared and the standalone path use it.
        /// </summary>
        private readonly Converters.TypeTemplateBuilder valueTypeResolver;

        public ModelTypeExtractor(ConversionContext context, Converters.TypeTemplateBuilder valueTypeResolver, EmitOptions emitOptions, IGeneratorOptions generatorOptions)
        {
            this.context = context;
            this.emitOptions = emitOptions;
            this.generatorOptions = generatorOptions;
            this.resolvedTypes = new Dictionary<string, (string TypeName, FileOutput TypeDefinition)>();
            this.resolvedReferences = new Dictionary<string, ConvertedValue>();
            this.valueTypeResolver = valueTypeResolver;
        }

        /// <summary>
        /// Returns the shared file when at least one candidate is named by a union. Returns null
        /// when there are no candidates or none is named by a union. Standalone candidates are
        /// processed either way but are never part of the return value.
        /// </summary>
        public FileOutput ExtractTypes(IGenerationContext definition, List<SchemaNode> extractedTypes, ClientOptionsBase clientOptions = null)
        {
            if (definition == null)
                throw new ArgumentNullException(nameof(definition));
            if (extractedTypes == null)
                throw new ArgumentNullException(nameof(extractedTypes));

            // A dictionary schema only needs a usable name; unnamed or generated schemas are not
            // candidates.
            List<SchemaNode> dictionaryTypes = extractedTypes.Where(t => t.Kind == SchemaKind.Dictionary && this.IsNamedSchema(t)).ToList();
            // An object schema qualifies only when its Map value schema is named string, number,
            // integer, boolean or any. For example, an object whose values are 'integer' becomes a
            // candidate, while one whose values are a named model does not.
            List<SchemaNode> objectTypes = extractedTypes.Where(t => t.Kind == SchemaKind.Object && this.HasPrimitiveValueType(t) && this.IsNamedSchema(t)).ToList();
            List<SchemaNode> candidateTypes = dictionaryTypes.Concat(objectTypes).ToList();

            if (!candidateTypes.Any())
                return null;

            // Types used inside unions are written together into one shared file
            List<SchemaNode> selectedTypes = candidateTypes.Where(t => this.IsReferencedByUnion(t, extractedTypes)).ToList();
            // Except also drops duplicates, so a schema node listed twice in extractedTypes is
            // extracted standalone only once.
            List<SchemaNode> standaloneTypes = candidateTypes.Except(selectedTypes).ToList();

            FileOutput output = null;
            if (selectedTypes.Any())
            {
                // Every union-referenced type goes into the single file named by
                // emitOptions.DictionaryTypesName(), and all of them share the returned output.
                this.generatorOptions.AddFile(
                    definition,
                    this.emitOptions.DictionaryTypesName(),
                    null,
                    clientOptions,
                    file => file.Configure(options =>
                    {
                        foreach (SchemaNode selectedType in selectedTypes)
                            this.WriteDictionaryType(definition, options, selectedType);
                    }),
                    out output);

                // Runs after AddFile so that output holds the shared file handed back through its
                // out parameter.
                foreach (SchemaNode selectedType in selectedTypes)
                {
                    // Uses the same conversion as WriteDictionaryType, so the name recorded here
                    // matches the alias written into the file.
                    string typeName = this.ToTypeName(selectedType.Name);
                    MemberResolution resolution = this.context.GetSchemaInfo(selectedType);
                    resolution.Assign(typeName);
                    resolution.Assign(output);
                    this.resolvedTypes[selectedType.Key] = (typeName, output);
                    this.context.NamedTypes[selectedType.Key] = (typeName, output);
                    this.context.ReservedNames.Add(typeName);
                }

                // Registered once, after all selected types are recorded, not once per type.
                this.context.RegisterOutput(output);
            }

            // Standalone candidates get no shared file; each goes through the resolver on its own.
            foreach (SchemaNode standaloneType in standaloneTypes)
                this.ExtractStandaloneType(definition, standaloneType);

            return output;
        }

        /// <summary>
        /// True when any union in the same list has a member whose Key equals the schema's Key.
        /// Unions with a null member list and null members are skipped. Each call scans the whole
        /// list, so selection costs candidates times schemas.
        /// </summary>
        private bool IsReferencedByUnion(SchemaNode schema, List<SchemaNode> types)
        {
            return types
                .Where(t => t.Kind == SchemaKind.Union)
                .Where(t => t.Union?.Members != null)
                .SelectMany(t => t.Union.Members)
                .Any(variant => variant?.Key == schema.Key);
        }

        /// <summary>
        /// Adds one alias template to the shared file. The alias points at the resolved value type
        /// when the resolver returns both a type and a writer, and otherwise at a string-keyed map
        /// of object values.
        /// </summary>
        private void WriteDictionaryType(IGenerationContext definition, IModuleOptions options, SchemaNode schema)
        {
            string typeName = this.ToTypeName(schema.Name);
            string valueType = this.valueTypeResolver.ResolveTypeFor(definition, schema, out Action<ITemplateParameters> writeValue);
            if (valueType != null && writeValue != null)
            {
                string template = this.emitOptions.RenderAlias(typeName, valueType);
                options.AddTemplate(template, writeValue);
                return;
            }

            // Fall back to a free-form record type
            definition.GetDictType(typeof(string), typeof(object), out DictionaryItemReference dictionaryValue);
            // $dictType is a placeholder in the rendered alias; the writer below fills it with the
            // free-form map reference.
            string fallbackTemplate = this.emitOptions.RenderAlias(typeName, "$dictType");
            options.AddTemplate(fallbackTemplate, writer => writer.AddReference("$dictType", dictionaryValue));
        }

        /// <summary>
        /// When the resolver yields no type or no writer, the schema is left unrecorded, so it
        /// appears in neither ResolvedTypes nor GetResolvedReferences.
        /// </summary>
        private void ExtractStandaloneType(IGenerationContext definition, SchemaNode schema)
        {
            string typeName = this.valueTypeResolver.ResolveTypeFor(definition, schema, out Action<ITemplateParameters> writer);
            if (typeName != null && writer != null)
            {
                definition.CreateTemplate(builder => builder.AddTemplate(typeName, writer), out ConvertedValue converted);
                this.resolvedReferences[schema.Key] = converted;
                this.context.GetSchemaInfo(schema).Assign(converted);
            }
        }

        /// <summary>
        /// A missing Map or value schema counts as non-primitive, so such an object is not a
        /// candidate.
        /// </summary>
        private bool HasPrimitiveValueType(SchemaNode schema)
        {
            if (schema.Map?.ValueSchema == null)
                return false;

            string valueTypeName = schema.Map.ValueSchema.Name;
            return this.IsPrimitiveTypeName(valueTypeName);
        }

        /// <summary>
        /// An empty key rejects the schema. Keys under #/components/schemas/ count as named
        /// whatever their name, and only other keys go through the name filters below.
        /// </summary>
        private bool IsNamedSchema(SchemaNode schema)
        {
            if (string.IsNullOrEmpty(schema.Key))
                return false;

            if (schema.Key.StartsWith("#/components/schemas/"))
                return true;

            // Skip generated parameter schemas
            if (schema.Name != null && schema.Name.Contains("parameters_") && schema.Name.Contains("_"))
                return false;

            // Skip long generated names without spaces
            if (schema.Name != null && schema.Name.Length > 50 && !schema.Name.Contains(" "))
                return false;

            return true;
        }

        private bool IsPrimitiveTypeName(string typeName)
        {
            // This is an exact, case-sensitive match, so names like 'String' or 'int' are not
            // primitive here.
            return typeName == "string" || typeName == "number" || typeName == "integer" || typeName == "boolean" || typeName == "any";
        }

        /// <summary>
        /// A null or empty name yields UnknownType. A name with hyphens is split on them, otherwise
        /// on underscores; each part's first letter is upper-cased and the parts are joined. A
        /// leading digit gets an underscore prefix. For example, 'user-profile' gives
        /// 'UserProfile', 'order_item' gives 'OrderItem', and '2fa-code' gives '_2faCode'.
        /// </summary>
        private string ToTypeName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return "UnknownType";

            // When both separators occur only hyphens are split, so 'my_item-list' becomes
            // 'My_itemList'.
            if (name.Contains("-"))
            {
                string[] parts = name.Split('-');
                // Empty parts from doubled separators drop out, so 'a--b' gives 'AB'.
                string joined = string.Join("", parts.Select(part => part.Length <= 0 ? "" : char.ToUpper(part[0]) + part.Substring(1)));
                if (!char.IsDigit(joined[0]))
                    return joined;
                return "_" + joined;
            }

            if (name.Contains("_"))
            {
                string[] parts = name.Split('_');
                string joined = string.Join("", parts.Select(part => part.Length <= 0 ? "" : char.ToUpper(part[0]) + part.Substring(1)));
                if (!char.IsDigit(joined[0]))
                    return joined;
                return "_" + joined;
            }

            // With no separator only the first letter changes, so 'petStore' gives 'PetStore' and
            // '3d' gives '_3d'.
            if (char.IsDigit(name[0]))
                return "_" + char.ToUpper(name[0]) + name.Substring(1);

            return char.ToUpper(name[0]) + name.Substring(1);
        }

        /// <summary>
        /// Holds only the union-referenced types, keyed by schema Key.
        /// </summary>
        public IReadOnlyDictionary<string, (string TypeName, FileOutput TypeDefinition)> ResolvedTypes => this.resolvedTypes;

        /// <summary>
        /// Holds only the standalone types whose value type was resolved.
        /// </summary>
        public IReadOnlyDictionary<string, ConvertedValue> GetResolvedReferences() => this.resolvedReferences;
    }
}
