/*
 * Holds one generated file and a copy of a table of dictionary types, both set by
 * SetBooleanDictionaryReferences. GetRootType and Resolve hand back that file, and the lookups
 * read the copy. Until the setter runs, the file is null and the table is empty.
 */
using System.Collections.Generic;
using App.Bindings;
using App.Setup;
using Builders;
using Facades;
using SchemaGeneration;
namespace Converters
{
    /// <summary>
    /// Centralizes type resolution for OpenAPI dictionary patterns, handling both inline and referenced types consistently.
    /// </summary>
    internal class ExtractedTypeRegistry : IDictionaryTypeResolver
    {
        private FileOutput booleanDictionaryType;

        public IReadOnlyDictionary<string, (string TypeName, FileOutput TypeDefinition)> DictionaryTypes => this.resolvedDictionaryTypes;

        public FileOutput GetRootType() => this.booleanDictionaryType;

        public FileOutput Resolve(IGenerationContext definition, List<SchemaNode> properties, IDictionary<string, BindingInfo> enumTypes, IDictionary<string, (string TypeName, FileOutput TypeDefinition)> dictionaryTypes, ClientOptionsBase options = null)
        {
            return this.booleanDictionaryType;
        }

        public void SetBooleanDictionaryReferences(IReadOnlyDictionary<string, (string TypeName, FileOutput TypeDefinition)> dictionaryTypes, FileOutput typeDefinition)
        {
            // Clearing first means each call replaces the whole table instead of merging with an
            // earlier one. Entries are copied, so later changes to the passed dictionary are not
            // seen.
            this.booleanDictionaryType = typeDefinition;
            this.resolvedDictionaryTypes.Clear();
            foreach (KeyValuePair<string, (string TypeName, FileOutput TypeDefinition)> kvp in dictionaryTypes)
                this.resolvedDictionaryTypes[kvp.Key] = kvp.Value;
        }

        /// <summary>
        /// Uses the keys of the table exactly as they were passed to the setter.
        /// </summary>
        public bool ContainsType(string typeName) => this.resolvedDictionaryTypes.ContainsKey(typeName);
        public bool TryGetDictionaryType(string typeName, out (string TypeName, FileOutput TypeDefinition) typeInfo) => this.resolvedDictionaryTypes.TryGetValue(typeName, out typeInfo);

        private readonly Dictionary<string, (string TypeName, FileOutput TypeDefinition)> resolvedDictionaryTypes = [];
    }
}
