/*
 * Holds the shared state for one schema conversion run. It keeps lookup tables that map schema
 * keys and names to bindings, definitions and emitted type names, plus caches for generated array
 * and dictionary types. Converters read these tables to turn a schema node into a generated type.
 * GetSchemaInfo, GetArrayType and GetDictionaryType all get an existing entry or create and store
 * a new one, so repeated requests for the same key return the same object. Nothing in this class
 * removes entries, so the tables only grow while the instance lives.
 */
using System.Collections.Generic;
using App.Schemas;
using Builders;
using CodeGen;
using Facades;
using SchemaGeneration;

namespace App.Descriptors
{
    internal class ConversionContext
    {
        public FileOutput PrimaryOutput { get; set; }
        public FileOutput SecondaryOutput { get; set; }
        public FileOutput TertiaryOutput { get; set; }
        public bool IsResolved { get; set; }

        /// <summary>
        /// Takes a shared file the model classes are written with, into the first of the three
        /// output slots still empty; a fourth file is not kept.
        /// </summary>
        public void RegisterOutput(FileOutput output)
        {
            if (PrimaryOutput == null) PrimaryOutput = output;
            else if (SecondaryOutput == null) SecondaryOutput = output;
            else if (TertiaryOutput == null) TertiaryOutput = output;
        }

        /// <summary>
        /// Returns the one MemberResolution stored for a schema node. On the first call it creates
        /// and stores one with only Schema set. Later calls with the same node get that same
        /// instance, so anything callers write into it is kept.
        /// </summary>
        public MemberResolution GetSchemaInfo(SchemaNode schema)
        {
            if (SchemaInfos.TryGetValue(schema, out var resolution)) return resolution;
            resolution = new MemberResolution { Schema = schema };
            SchemaInfos[schema] = resolution;
            return resolution;
        }
        /// <summary>
        /// Caches array types by the item binding itself, so each binding has one cached array
        /// type.
        /// </summary>
        public ArrayItemReference GetArrayType(IGenerationContext generationContext, BindingInfo itemBinding)
        {
            if (namedArrayTypes.TryGetValue(itemBinding, out var value)) return value;
            // On a cache miss the generation context builds the type. Storing it afterwards means
            // a second call with the same binding never asks the generation context again.
            generationContext.GetArrayType(itemBinding, out var newType);
            namedArrayTypes[itemBinding] = newType;
            return newType;
        }
        /// <summary>
        /// Same caching as GetArrayType, keyed on both the key and the item binding, so swapping
        /// key and item gives a different id.
        /// </summary>
        public DictionaryItemReference GetDictionaryType(IGenerationContext generationContext, BindingInfo keyBinding, BindingInfo itemBinding)
        {
            // A value tuple compares element by element, so (A, B) and (B, A) are distinct cache
            // keys.
            var id = (keyBinding, itemBinding);
            if (namedDictTypes.TryGetValue(id, out var value)) return value;
            generationContext.GetDictType(keyBinding, itemBinding, out var newType);
            namedDictTypes[id] = newType;
            return newType;
        }

        public readonly Dictionary<SchemaNode, MemberResolution> SchemaInfos = new Dictionary<SchemaNode, MemberResolution>();
        /// <summary>
        /// Converters look values up here by either a full "#/components/schemas/Name" reference or
        /// a bare name, so both forms can serve as keys.
        /// </summary>
        public readonly Dictionary<string, BindingInfo> SchemaValues = new Dictionary<string, BindingInfo>();
        public readonly Dictionary<string, ModelTypeDefinition> TypeDefinitions = new Dictionary<string, ModelTypeDefinition>();
        public readonly Dictionary<string, SchemaNode> SchemaDefinitions = new Dictionary<string, SchemaNode>();

        /// <summary>
        /// Each tuple holds a type name and the file that declares it. UnionTypeConverter reads
        /// both parts and adds the file to its caller's set of type files.
        /// </summary>
        public readonly Dictionary<string, (string, FileOutput)> PrimitiveTypes = new Dictionary<string, (string, FileOutput)>();

        public readonly Dictionary<string, (string, FileOutput)> ExtensionTypes = new Dictionary<string, (string, FileOutput)>();

        public readonly Dictionary<string, (string, FileOutput)> NamedTypes = new Dictionary<string, (string, FileOutput)>();

        private readonly Dictionary<BindingInfo, ArrayItemReference> namedArrayTypes = new Dictionary<BindingInfo, ArrayItemReference>();

        private readonly Dictionary<(BindingInfo, BindingInfo), DictionaryItemReference> namedDictTypes = new Dictionary<(BindingInfo, BindingInfo), DictionaryItemReference>();

        public readonly GenericComponentFinder ComponentFinder = new GenericComponentFinder();
        public readonly List<GenericComponentFinder.ComponentDefinition> GenericComponents = new List<GenericComponentFinder.ComponentDefinition>();
        /// <summary>
        /// Keyed by full component reference strings; CollectionResponseConverter looks up
        /// "#/components/schemas/" plus a component name here.
        /// </summary>
        public readonly Dictionary<string, ComponentReference> ResolvedReferences = new Dictionary<string, ComponentReference>();
        /// <summary>
        /// CollectionResponseConverter scans this list in order and takes the first schema whose
        /// key or name matches, so list order decides between matches.
        /// </summary>
        public readonly List<SchemaNode> Schemas = new List<SchemaNode>();
        public readonly HashSet<string> VisitedNames = new HashSet<string>();
        public readonly HashSet<string> ResolvedNames = new HashSet<string>();
        public readonly HashSet<string> ReservedNames = new HashSet<string>();
        public readonly HashSet<string> EmittedNames = new HashSet<string>();
    }
}
