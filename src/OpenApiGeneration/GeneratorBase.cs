using App.Descriptors;
using Builders;
using CodeGen;
using Converters;
using Facades;

namespace OpenApiGeneration;

/// <summary>
/// The document of one run: it collects the classes, model classes and enums that the generators
/// and converters add, in the order they add them. The registries are the document's own
/// interfaces, so a context that is not a document (a template processor) does not take types.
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
        var file = new ClassFile(Register(className));
        configure(file);
        _classes.Add(file);
        return file;
    }

    /// <summary>
    /// Adds a model class written in the package root; configure writes its members.
    /// </summary>
    public void AddType(string typeName, Action<ModelTypeDefinition> configure, out ModelDefinition model)
    {
        var context = new BuilderContext();
        model = new ModelDefinition(Register(typeName), context);
        configure(new StructBuilder(context));
        _contexts.Add(context);
        _classes.Add(model);
    }

    /// <summary>
    /// Adds an enum named after the CLR enum type, written with its constants.
    /// </summary>
    public void AddEnum(Type enumType, Action<EnumTypeDefinition> configure, out EnumOutput output)
    {
        var context = new BuilderContext();
        output = new EnumOutput(Register(enumType.Name), enumType);
        configure(new ModuleBuilder(context));
        _contexts.Add(context);
        _classes.Add(output);
    }

    /// <summary>
    /// Adds a class named after the CLR type, written in the package root with a field per public
    /// property.
    /// </summary>
    public void AddClass(Type classType, Action<ClassDefinition> configure, out ClassOutput output)
    {
        output = new ClassOutput(Register(classType.Name), classType);
        configure(new ClassDefinition());
        _classes.Add(output);
    }

    /// <summary>
    /// Adds a file of type templates written in the package root; configure writes its lines.
    /// </summary>
    public void AddFile(string fileName, Action<FileDefinition> configure, out FileOutput output)
    {
        output = new FileOutput(Register(fileName));
        configure(new PackageConfigurer(output.Settings));
        _classes.Add(output);
    }

    /// <summary>
    /// Generic component families are never detected (OpenApiSettings.GetGenericComponents), so
    /// no generic class is written.
    /// </summary>
    public void AddGenericType(string typeName, Action<IEnumBuilder> configure, out ComponentReference reference)
    {
        throw new NotSupportedException($"Generic component types ({typeName}) are not written.");
    }

    private OutputSettings Register(string name)
    {
        var settings = new OutputSettings { Name = name, OutputPath = string.Empty, FileName = name };
        _settings.Add(settings);
        return settings;
    }

    protected abstract T CreateInstance(List<BuilderContext> contexts, List<OutputSettings> settings, string name);
}
