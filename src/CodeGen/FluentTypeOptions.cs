using Builders;
using CodeGeneration;

namespace CodeGen;

/// <summary>
/// Records the bindings a template's configure action writes, keyed by placeholder. A later
/// binding of the same key replaces the earlier one; callbacks and extra files are not kept.
/// </summary>
internal class FluentTypeOptions : IJsonObjectWriter
{
    private readonly Dictionary<string, object> _entries = new();

    public IReadOnlyDictionary<string, object> Entries => _entries;

    public IJsonObjectWriter AddType(string key, Type type) => Add(key, type);

    public IJsonObjectWriter AddTypeWithCallback(string key, Type type, Action<string> callback) => Add(key, type);

    public IJsonObjectWriter AddReference(string key, BindingInfo reference) => Add(key, reference);

    public IJsonObjectWriter AddReferenceWithCallback(string key, BindingInfo reference, Action<string> callback) => Add(key, reference);

    public IJsonObjectWriter AddValue(string key, ConvertedValue value) => Add(key, value);

    public IJsonObjectWriter AddValueWithCallback(string key, ConvertedValue value, Action<string> callback) => Add(key, value);

    public IJsonObjectWriter AddStringWithFiles(string key, string content, params FileOutput[] customFiles) => Add(key, content);

    public IJsonObjectWriter AddLazyString(string key, Func<string> factory) => Add(key, factory);

    /// <summary>
    /// The placeholders bound to CLR types, as imports of a type template.
    /// </summary>
    public IEnumerable<ImportEntry> GetImports()
        => _entries.Where(entry => entry.Value is Type)
            .Select(entry => new ImportEntry { Placeholder = entry.Key, Type = (Type)entry.Value });

    private IJsonObjectWriter Add(string key, object value)
    {
        _entries[key] = value;
        return this;
    }
}
