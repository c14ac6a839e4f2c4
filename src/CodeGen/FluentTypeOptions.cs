using Builders;
using CodeGeneration;

namespace CodeGen;

/// <summary>
/// Records the bindings a template's configure action writes, keyed by placeholder. A later
/// binding of the same key replaces the earlier one; callbacks and extra files are not kept.
/// </summary>
internal class FluentTypeOptions : ITemplateParameters
{
    private readonly Dictionary<string, object> _entries = new();

    public IReadOnlyDictionary<string, object> Entries => _entries;

    public ITemplateParameters AddType(string key, Type type) => Add(key, type);

    public ITemplateParameters AddTypeWithCallback(string key, Type type, Action<string> callback) => Add(key, type);

    public ITemplateParameters AddReference(string key, BindingInfo reference) => Add(key, reference);

    public ITemplateParameters AddReferenceWithCallback(string key, BindingInfo reference, Action<string> callback) => Add(key, reference);

    public ITemplateParameters AddValue(string key, ConvertedValue value) => Add(key, value);

    public ITemplateParameters AddValueWithCallback(string key, ConvertedValue value, Action<string> callback) => Add(key, value);

    public ITemplateParameters AddStringWithFiles(string key, string content, params FileOutput[] customFiles) => Add(key, content);

    public ITemplateParameters AddLazyString(string key, Func<string> factory) => Add(key, factory);

    /// <summary>
    /// The placeholders bound to CLR types, as imports of a type template.
    /// </summary>
    public IEnumerable<ImportEntry> GetImports()
        => _entries.Where(entry => entry.Value is Type)
            .Select(entry => new ImportEntry { Placeholder = entry.Key, Type = (Type)entry.Value });

    private ITemplateParameters Add(string key, object value)
    {
        _entries[key] = value;
        return this;
    }
}
