/*
 * Holds the settings of one generation run as settable properties. Each list-valued setting except
 * ExcludedTypes starts as an empty list, so configuration code can add to it without a null check.
 * The delegate, directory and template-name settings stay null until they are assigned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using App.Generation;
using EvteNia.Core.Options.Fluent;

namespace App.Metadata;

/// <summary>
///     The settings of one generation run, as the options action leaves them.
/// </summary>
internal class GeneratorSettings : IGeneratorSettings
{
    /// <summary>
    /// Verbosity starts at 1, so the level is set to Normal explicitly.
    /// </summary>
    public Verbosity LogLevel { get; set; } = Verbosity.Normal;

    public bool IncludeDocumentation { get; set; }

    public bool SkipValidation { get; set; }

    public List<Assembly> ReferenceAssemblies { get; set; } = new();

    public string? TemplateName { get; set; }

    public DirectoryInfo? OutputDirectory { get; set; }

    public List<TemplateFile> Templates { get; set; } = new();

    public List<PluginDescriptor> Plugins { get; set; } = new();

    public List<TemplateFile> Partials { get; set; } = new();

    public List<PluginDescriptor> Generators { get; set; } = new();

    public List<PluginDescriptor> Extensions { get; set; } = new();

    public List<Func<Type, bool>> TypeFilters { get; set; } = new();

    public Func<Type, bool>? TypePredicate { get; set; }

    public Action<string>? LogWriter { get; set; }

    public TypeMapper Mapper { get; set; } = new();

    /// <summary>
    /// Unlike the other lists, this one starts as null, so code that reads it must tell an unset
    /// list from an empty one.
    /// </summary>
    public List<Type>? ExcludedTypes { get; set; }

    public bool EnableCaching { get; set; }

    public List<ConfigEntry> Entries { get; set; } = new();

    /// <summary>
    /// Get-only, so the list created with the settings can be filled but never swapped for another
    /// list.
    /// </summary>
    public List<string> Aliases { get; } = new();

    public Action<GenerationOutput>? ProgressCallback { get; set; }

    public GenerationOptions Options { get; set; } = new();

    public List<GenerationHandler> Handlers { get; set; } = new();

    public List<ModuleDefinition> Modules { get; set; } = new();

    public List<Type> IncludedTypes { get; set; } = new();

    public List<string> Namespaces { get; set; } = new();

    public Func<Type, bool>? TypeMatcher { get; set; }

    public Func<Type, ConstructorInfo>? ConstructorResolver { get; set; }

    public Func<Type, bool>? TypeExcluder { get; set; }

    public GenerationRules Rules { get; set; } = new();

    /// <summary>
    /// Each rule maps an INamingContext to a string, and the list keeps the rules in the order they
    /// were added; PathRules and FileNameRules have the same shape.
    /// </summary>
    public List<Func<INamingContext, string>> TypeNameRules { get; set; } = new();

    public List<Func<INamingContext, string>> PathRules { get; set; } = new();

    public List<Func<INamingContext, string>> FileNameRules { get; set; } = new();

    public bool CleanDestination { get; set; }

    public List<string> CleanDirectories { get; set; } = new();

    public FileWriteMode WriteMode { get; set; } = FileWriteMode.AlwaysOverwrite;
}
