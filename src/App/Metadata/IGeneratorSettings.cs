/*
 * Declares the mutable settings a generator reads: logging, which types take part, templates and
 * plugins, naming rules, and how the destination is cleaned and written. Every member is a
 * read-write property, so any holder of the settings can replace a value or list, except Aliases,
 * which has no setter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using App.Bindings;
using App.Generation;
using CodeGeneration;
using EvteNia.Core.Options.Fluent;

namespace App.Metadata;

/// <summary>
///     Settings used by the generator.
/// </summary>
internal interface IGeneratorSettings
{
    /// <summary>
    /// Verbosity numbers its levels from 1 to 4, so an unset value of 0 matches none of them.
    /// </summary>
    Verbosity LogLevel { get; set; }

    bool IncludeDocumentation { get; set; }

    bool SkipValidation { get; set; }

    List<Assembly> ReferenceAssemblies { get; set; }

    string? TemplateName { get; set; }

    DirectoryInfo? OutputDirectory { get; set; }

    List<TemplateFile> Templates { get; set; }

    List<PluginDescriptor> Plugins { get; set; }

    List<TemplateFile> Partials { get; set; }

    List<PluginDescriptor> Generators { get; set; }

    List<PluginDescriptor> Extensions { get; set; }

    /// <summary>
    /// Unlike TypePredicate, TypeMatcher and TypeExcluder, which are single nullable delegates,
    /// this list can hold any number of predicates.
    /// </summary>
    List<Func<Type, bool>> TypeFilters { get; set; }

    Func<Type, bool>? TypePredicate { get; set; }

    Action<string>? LogWriter { get; set; }

    TypeMapper Mapper { get; set; }

    List<Type>? ExcludedTypes { get; set; }

    bool EnableCaching { get; set; }

    List<ConfigEntry> Entries { get; set; }

    /// <summary>
    /// Without a setter the list itself cannot be swapped, but entries can still be added or
    /// removed through the returned reference.
    /// </summary>
    List<string> Aliases { get; }

    Action<GenerationOutput>? ProgressCallback { get; set; }

    GenerationOptions Options { get; set; }

    List<GenerationHandler> Handlers { get; set; }

    List<ModuleDefinition> Modules { get; set; }

    List<Type> IncludedTypes { get; set; }

    List<string> Namespaces { get; set; }

    Func<Type, bool>? TypeMatcher { get; set; }

    Func<Type, ConstructorInfo>? ConstructorResolver { get; set; }

    Func<Type, bool>? TypeExcluder { get; set; }

    GenerationRules Rules { get; set; }

    /// <summary>
    /// Each rule maps an INamingContext, which carries TypeName, FileName and Path, to a string.
    /// This is the same delegate shape that INamingBuilder's Types, Paths and FileNames methods
    /// take.
    /// </summary>
    List<Func<INamingContext, string>> TypeNameRules { get; set; }

    List<Func<INamingContext, string>> PathRules { get; set; }

    List<Func<INamingContext, string>> FileNameRules { get; set; }

    /// <summary>
    /// Whether the whole destination is emptied before the files are written.
    /// </summary>
    bool CleanDestination { get; set; }

    /// <summary>
    /// Folders under the destination that are emptied before the files are written.
    /// </summary>
    List<string> CleanDirectories { get; set; }

    FileWriteMode WriteMode { get; set; }
}
