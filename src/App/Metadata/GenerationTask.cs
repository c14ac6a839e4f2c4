using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using App.Descriptors;
using App.Services;
using Builders;
using CodeGen;
using CodeGeneration;
using Converters;
using EvteNia.Core.Options.Fluent;
using Facades;
using SimpleServiceProvider;

namespace App.Metadata;

/// <summary>
///     One generation run over a document. Each call runs the deferred options action on fresh
///     settings, so every naming rule sees each type once per run; it then renders every class
///     through the registered Java services. Generate() writes the files under the destination,
///     Generate(out) only returns them.
/// </summary>
internal class GenerationTask : GeneratorBuilder
{
    /// <summary>
    /// Replaced in every class by the class's final name.
    /// </summary>
    private const string ClassNamePlaceholder = "$EvteNia.Class.TypeName";

    private readonly ApiDocument _document;
    private readonly string? _destinationPath;
    private readonly Action<IOptions>? _optionsAction;
    private readonly Action<ServiceProvider> _configureServices;

    public GenerationTask(ApiDocument document, string? destinationPath, Action<IOptions>? optionsAction,
        Action<ServiceProvider> configureServices)
    {
        _document = document;
        _destinationPath = destinationPath;
        _optionsAction = optionsAction;
        _configureServices = configureServices;
    }

    /// <summary>
    ///     Writes every class as &lt;destination&gt;/&lt;package path&gt;/&lt;file name&gt;.java, after
    ///     the cleaning the settings ask for; the write mode decides whether an existing file is
    ///     replaced. What is cleaned, written or skipped goes to the logger.
    /// </summary>
    public void Generate()
    {
        var destination = _destinationPath
            ?? throw new InvalidOperationException("A builder made without a destination only renders.");
        var settings = CreateSettings();
        ITimingTracker timer = new ElapsedTimer();
        timer.StartTiming();
        var output = Render(settings);

        if (settings.CleanDestination)
            Clean(settings, destination);
        foreach (var directory in settings.CleanDirectories)
            Clean(settings, Path.Combine(destination, directory));

        foreach (var (relativePath, content) in output.Files)
        {
            var path = Path.Combine(destination, relativePath);
            if (File.Exists(path) && settings.WriteMode == FileWriteMode.OnlyWhenNew)
            {
                Log(settings, Verbosity.Normal, $"Skipped {relativePath}: the file exists");
                continue;
            }

            if (File.Exists(path) && settings.WriteMode == FileWriteMode.OnlyWhenModelChanged
                && File.ReadAllText(path) == content)
            {
                Log(settings, Verbosity.Normal, $"Skipped {relativePath}: unchanged");
                continue;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, content);
            Log(settings, Verbosity.Normal, $"Wrote {relativePath}");
        }

        timer.StopTiming();
        Log(settings, Verbosity.Detailed,
            $"Generated {output.Files.Count} files in {destination} ({timer.ElapsedMilliseconds} ms)");
    }

    public void Generate(out GenerationOutput output)
    {
        output = Render(CreateSettings());
    }

    private IGeneratorSettings CreateSettings()
    {
        var settings = new GeneratorSettings();
        _optionsAction?.Invoke(new FluentGeneratorOptions(settings));
        return settings;
    }

    private GenerationOutput Render(IGeneratorSettings settings)
    {
        var services = new ServiceProvider();
        _configureServices(services);

        // Names are settled for all classes first, since a class's lines can refer to any other.
        var names = new Dictionary<ClassFile, NamingContext>();
        foreach (var file in _document.Classes)
        {
            names[file] = ApplyNamingRules(settings, file.Settings);
            Log(settings, Verbosity.Detailed,
                $"Type {file.Settings.Name} is named {names[file].TypeName}, file {names[file].FileName}, path '{names[file].Path}'");
        }

        var files = new Dictionary<string, string>();
        var packageWriter = services.Get<IPackageWriter>();
        var packageFolder = services.Get<IPackageConfig>().GetPackageName().Replace('.', '/');
        foreach (var file in _document.Classes)
        {
            var name = names[file];
            var relativePath = string.Join("/", new[] { packageFolder, name.Path.Replace('\\', '/').Trim('/'), name.FileName }
                .Where(part => part.Length > 0)) + packageWriter.FileExtension(file.GetType());
            files[relativePath] = RenderClass(services, file, name, names);
        }

        return new GenerationOutput(files);
    }

    /// <summary>
    ///     Types rules chain on the type name; Paths and FileNames rules chain on their own value and
    ///     see the type name the Types rules gave.
    /// </summary>
    private static NamingContext ApplyNamingRules(IGeneratorSettings settings, OutputSettings output)
    {
        var context = new NamingContext(output.Name, output.FileName, output.OutputPath);
        foreach (var rule in settings.TypeNameRules)
            context = context with { TypeName = rule(context) };
        foreach (var rule in settings.PathRules)
            context = context with { Path = rule(context) };
        foreach (var rule in settings.FileNameRules)
            context = context with { FileName = rule(context) };

        return context;
    }

    /// <summary>
    ///     The package line, the import lines (the body's own, then those its bindings need), the
    ///     annotations, then the class with its data members and lines in call order.
    /// </summary>
    private static string RenderClass(ServiceProvider services, ClassFile file, NamingContext name,
        Dictionary<ClassFile, NamingContext> names)
    {
        if (file is FileOutput templates)
            return RenderFile(services, templates, name, names);
        if (file is ClassOutput classOutput)
            return RenderClassOutput(services, classOutput, name);
        if (file is ModelDefinition model)
            return RenderModel(services, model.Context, name, names);
        if (file is EnumOutput enumOutput)
            return RenderEnum(services, enumOutput, name);

        var renderer = services.Get<ICodeRenderer>();
        var formatting = services.Get<IFormatting>();
        var imports = new List<string>();
        var boundImports = new List<string>();
        var lines = new List<string>();
        foreach (var (text, bindings) in file.Body.Lines)
        {
            var resolved = ResolvePlaceholders(services, text, bindings, name, names, boundImports);
            if (resolved.TrimStart().StartsWith("import ", StringComparison.Ordinal))
                imports.Add(resolved.Trim());
            else
                lines.Add(resolved);
        }

        var java = new StringBuilder(FileHeader(services, name, imports.Concat(boundImports)));
        foreach (var annotation in file.Body.Annotations)
            java.Append(ResolvePlaceholders(services, annotation, null, name, names, imports)).Append('\n');
        java.Append(renderer.RenderClassHeader(new ClassHeader(name.TypeName))).Append(renderer.OpenBlock());

        foreach (var part in file.Body.DataMembers.Select(member => ResolvePlaceholders(services, member, null, name, names, imports))
                     .Concat(lines))
        {
            // An empty part, or one that starts with an empty line, keeps a blank line in the body.
            if (part.Length == 0 || part.StartsWith('\n') || part.StartsWith("\r\n"))
                java.Append('\n');
            java.Append(formatting.Reindent(part, false));
        }

        java.Append('\n').Append(renderer.CloseBlock()).Append('\n');
        return java.ToString();
    }

    /// <summary>
    ///     A model class: its annotations, then "public class Name extends Base {" with a field per
    ///     member (Javadoc, annotations, declaration), or "public record Name(...) {" with the
    ///     members as components. The imports are those the field types need and those the text
    ///     uses (annotations, java.time types).
    /// </summary>
    private static string RenderModel(ServiceProvider services, BuilderContext model, NamingContext name,
        Dictionary<ClassFile, NamingContext> names)
    {
        var renderer = services.Get<ICodeRenderer>();
        var comments = services.Get<ICommentFormatter>();
        var imports = new List<string>();
        var body = new StringBuilder();
        foreach (var annotation in model.Annotations)
            body.Append(annotation).Append('\n');

        var fields = model.Fields.Select(field => (
            Comment: string.IsNullOrWhiteSpace(field.Description) ? string.Empty : comments.FormatBlockComment(field.Description, string.Empty),
            Property: new PropertyModel
            {
                CustomAttributes = field.Annotations,
                Type = RenderBinding(services, field.Type, name, names, imports) ?? "Object",
                Id = field.Name
            })).ToList();

        if (model.IsRecord)
        {
            body.Append("public record ").Append(name.TypeName).Append('(');
            var components = fields.Select(field => field.Comment + string.Join(" ",
                field.Property.CustomAttributes!.Append(field.Property.Type + " " + field.Property.Id)));
            if (fields.Count > 0)
                body.Append('\n').Append(Indent(string.Join(",\n", components))).Append('\n');
            body.Append(')').Append(renderer.OpenBlock());
        }
        else
        {
            body.Append(renderer.RenderClassHeader(new ClassHeader(name.TypeName)));
            if (model.BaseTypes.Count > 0)
                body.Append(renderer.RenderInterfaces(new Inheritance(string.Join(", ", model.BaseTypes
                    .Select(baseType => RenderBinding(services, baseType, name, names, imports)!)))));
            body.Append(renderer.OpenBlock());
            foreach (var field in fields)
                body.Append('\n').Append(Indent(field.Comment + renderer.RenderProperty(field.Property)));
        }

        body.Append('\n').Append(renderer.CloseBlock()).Append('\n');
        var text = body.ToString();
        return FileHeader(services, name, imports.Concat(services.Get<ITypeImportResolver>().GetImports(text)).Order(StringComparer.Ordinal))
            + text;
    }

    /// <summary>
    ///     A file of type templates: the package line, the imports its bindings need, then its lines
    ///     as written, outside any class.
    /// </summary>
    private static string RenderFile(ServiceProvider services, FileOutput file, NamingContext name,
        Dictionary<ClassFile, NamingContext> names)
    {
        var imports = new List<string>();
        var lines = file.Settings.Content.Lines
            .Select(line => ResolvePlaceholders(services, line.Text, line.Bindings, name, names, imports)).ToList();
        return FileHeader(services, name, imports) + string.Join("\n", lines) + "\n";
    }

    /// <summary>
    ///     A class made from a CLR type: "public class Name {" with a field per property, each
    ///     declared by the registered IPropertyDeclarationBuilder. The imports are those the field
    ///     types use.
    /// </summary>
    private static string RenderClassOutput(ServiceProvider services, ClassOutput output, NamingContext name)
    {
        var renderer = services.Get<ICodeRenderer>();
        var declarations = services.Get<IPropertyDeclarationBuilder>();
        var text = new StringBuilder(renderer.RenderClassHeader(new ClassHeader(name.TypeName))).Append(renderer.OpenBlock());
        foreach (var property in output.Properties)
            text.Append('\n').Append(declarations.BuildPropertyDeclaration(output.ClassType, property));
        text.Append('\n').Append(renderer.CloseBlock()).Append('\n');
        var java = text.ToString();
        return FileHeader(services, name, services.Get<ITypeImportResolver>().GetImports(java).Order(StringComparer.Ordinal)) + java;
    }

    /// <summary>
    ///     An enum: "public enum Name" with the constants of its CLR enum type.
    /// </summary>
    private static string RenderEnum(ServiceProvider services, EnumOutput output, NamingContext name)
    {
        var renderer = services.Get<ICodeRenderer>();
        var constants = Enum.GetNames(output.EnumType);
        var text = renderer.RenderClassHeader(new ClassHeader(name.TypeName, true))
            + renderer.RenderEnum(new EnumModel(constants
                .Select((constant, index) => (IEnumValueModel)new EnumValue(constant, index == constants.Length - 1)).ToList(), output.EnumType));
        return FileHeader(services, name, services.Get<ITypeImportResolver>().GetImports(text)) + text;
    }

    /// <summary>
    ///     The package line and the import lines, each import once, then a blank line.
    /// </summary>
    private static string FileHeader(ServiceProvider services, NamingContext name, IEnumerable<string> imports)
    {
        var header = new StringBuilder();
        header.Append(services.Get<IPackageWriter>().FormatPackage(name.Path)).Append('\n');
        var distinctImports = imports.Distinct().ToList();
        if (distinctImports.Count > 0)
            header.Append('\n').Append(string.Join("\n", distinctImports)).Append('\n');
        return header.Append('\n').ToString();
    }

    /// <summary>
    ///     Indents each line of a class member by one level.
    /// </summary>
    private static string Indent(string member)
    {
        return string.Join("\n", member.TrimEnd('\n').Split('\n').Select(line => "    " + line));
    }

    /// <summary>
    ///     Replaces the class name placeholder and each bound key in one pass. A key matches only
    ///     where no identifier character follows, and longer keys are tried first, so a key that is
    ///     the start of another never replaces part of it; "${...}" property placeholders are not
    ///     keys and stay. A key bound to a class in another package adds its import.
    /// </summary>
    private static string ResolvePlaceholders(ServiceProvider services, string text, FluentTypeOptions? bindings,
        NamingContext name, Dictionary<ClassFile, NamingContext> names, List<string> imports)
    {
        var values = new Dictionary<string, string> { [ClassNamePlaceholder] = name.TypeName };
        foreach (var (key, value) in bindings?.Entries ?? new Dictionary<string, object>())
        {
            var rendered = RenderBinding(services, value, name, names, imports);
            if (rendered != null)
                values[key] = rendered;
        }

        var pattern = string.Join("|", values.Keys.OrderByDescending(key => key.Length).Select(Regex.Escape));
        return Regex.Replace(text, $"(?:{pattern})(?![A-Za-z0-9_])", match => values[match.Value]);
    }

    /// <summary>
    ///     The Java text of a bound value, adding the imports it needs: a class of the document,
    ///     a CLR type, a type template (its own placeholders resolved the same way), an array or
    ///     dictionary type, or text. Null for other bindings, whose key then stays as written.
    /// </summary>
    private static string? RenderBinding(ServiceProvider services, object value, NamingContext name,
        Dictionary<ClassFile, NamingContext> names, List<string> imports)
    {
        switch (value)
        {
            case ClassFile target:
                var qualified = services.Get<IPackageWriter>()
                    .FormatFullName(name.Path, names[target].Path, names[target].TypeName);
                if (qualified.Length > 0)
                    imports.Add($"import {qualified};");
                return names[target].TypeName;
            case Type type:
                imports.AddRange(services.Get<ITypeImportResolver>().GetImports(new[] { type }));
                return services.Get<IClassMapper>().MapTypeName(type);
            case ConvertedValue converted:
                return ResolvePlaceholders(services, converted.GetDescriptor().GetTypeName(), converted.Bindings, name, names, imports);
            case ArrayItemReference array:
                imports.Add("import java.util.List;");
                return $"List<{RenderBinding(services, array.Item, name, names, imports) ?? "Object"}>";
            case DictionaryItemReference dictionary:
                imports.Add("import java.util.Map;");
                return $"Map<{RenderBinding(services, dictionary.Key, name, names, imports) ?? "Object"}, "
                    + $"{RenderBinding(services, dictionary.Value, name, names, imports) ?? "Object"}>";
            case string literal:
                return literal;
            case Func<string> factory:
                return factory();
            case UnionTypeReference union:
                return union.Name;
            default:
                return null;
        }
    }

    private static void Clean(IGeneratorSettings settings, string directory)
    {
        if (!Directory.Exists(directory))
            return;
        Directory.Delete(directory, true);
        Log(settings, Verbosity.Normal, $"Cleaned {directory}");
    }

    private static void Log(IGeneratorSettings settings, Verbosity level, string message)
    {
        if (settings.LogLevel >= level)
            settings.LogWriter?.Invoke(message);
    }

    private sealed record NamingContext(string TypeName, string FileName, string Path) : INamingContext;

    private sealed record ClassHeader(string Name, bool IsEnum = false) : IClassModel
    {
        public bool IsInterface => false;

        public bool IsAbstract => false;

        public string? BaseType => null;

        public string? GenericTypeDeclarations => null;
    }

    private sealed record Inheritance(string BaseType) : IInterfaceModel
    {
        public bool IsInterface => false;

        public IEnumerable<string>? InterfaceTypes => null;
    }

    private sealed record EnumModel(IList<IEnumValueModel> Values, Type EnumType) : IEnumModel
    {
        public string? GenericArgs => null;
    }

    /// <summary>
    ///     A constant named after the value it stands for; string enums carry no integer value.
    /// </summary>
    private sealed record EnumValue(string Name, bool IsLast) : IEnumValueModel
    {
        public object? IntegerValue => null;
    }
}
