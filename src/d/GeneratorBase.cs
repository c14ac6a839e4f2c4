using Builders;
using CodeGen;

namespace d;

/// <summary>
/// The document of one run: it collects the classes that the generators add, in the order they
/// add them.
/// </summary>
internal abstract class GeneratorBase<T>
{
    private readonly List<BuilderContext> _contexts;
    private readonly List<OutputSettings> _settings;
    private readonly string _name;
    private readonly List<ClassFile> _classes = new();

    protected GeneratorBase(List<BuilderContext> contexts, List<OutputSettings> settings, string name)
    {
        _contexts = contexts;
        _settings = settings;
        _name = name;
    }

    public IReadOnlyList<ClassFile> Classes => _classes;

    /// <summary>
    /// Adds a class written in the package root. The returned file is the handle a template binds
    /// to refer to the class.
    /// </summary>
    public ClassFile AddClass(string className, Action<ClassFile> configure)
    {
        var settings = new OutputSettings { Name = className, OutputPath = string.Empty, FileName = className };
        var file = new ClassFile(settings);
        configure(file);
        _settings.Add(settings);
        _classes.Add(file);
        return file;
    }

    protected abstract T CreateInstance(List<BuilderContext> contexts, List<OutputSettings> settings, string name);
}
