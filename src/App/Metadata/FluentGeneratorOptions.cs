/*
 * Fills the settings passed to the constructor: each With method hands this same object to the
 * caller's action as the matching builder. Every builder call therefore changes those settings
 * directly, and clean directories accumulate while log level and logger are overwritten.
 */
using System;

using EvteNia.Core.Options.Fluent;

namespace App.Metadata;

/// <summary>
///     The options object the deferred options action fills at generation time: each call writes
///     into the run's settings. Naming rules are kept in call order; of the three write modes the
///     last call wins.
/// </summary>
internal class FluentGeneratorOptions : IOptions, INamingBuilder, IFileManagementBuilder, IDiagnosticsBuilder
{
    private readonly IGeneratorSettings _settings;

    public FluentGeneratorOptions(IGeneratorSettings settings)
    {
        _settings = settings;
    }

    /// <summary>
    /// The action runs at once and is not stored, so calling WithNaming twice runs both actions
    /// against the same settings.
    /// </summary>
    public IOptions WithNaming(Action<INamingBuilder> configure)
    {
        configure(this);
        return this;
    }

    public IOptions WithFileManagement(Action<IFileManagementBuilder> configure)
    {
        configure(this);
        return this;
    }

    public IOptions WithDiagnostics(Action<IDiagnosticsBuilder> configure)
    {
        configure(this);
        return this;
    }

    /// <summary>
    /// Types(a).Types(b) makes GenerationTask feed a's result into b.
    /// </summary>
    public INamingBuilder Types(Func<INamingContext, string> transformer)
    {
        _settings.TypeNameRules.Add(transformer);
        return this;
    }

    public INamingBuilder Paths(Func<INamingContext, string> transformer)
    {
        _settings.PathRules.Add(transformer);
        return this;
    }

    public INamingBuilder FileNames(Func<INamingContext, string> transformer)
    {
        _settings.FileNameRules.Add(transformer);
        return this;
    }

    public IFileManagementBuilder CleanDestination()
    {
        _settings.CleanDestination = true;
        return this;
    }

    /// <summary>
    /// Directories add up across calls and may repeat; an empty call adds none.
    /// </summary>
    public IFileManagementBuilder CleanDirectories(params string[] directories)
    {
        _settings.CleanDirectories.AddRange(directories);
        return this;
    }

    public IFileManagementBuilder AlwaysOverwrite()
    {
        _settings.WriteMode = FileWriteMode.AlwaysOverwrite;
        return this;
    }

    public IFileManagementBuilder OnlyWhenModelChanged()
    {
        _settings.WriteMode = FileWriteMode.OnlyWhenModelChanged;
        return this;
    }

    public IFileManagementBuilder OnlyWhenNew()
    {
        _settings.WriteMode = FileWriteMode.OnlyWhenNew;
        return this;
    }

    /// <summary>
    /// Turns on the messages GenerationTask logs at Detailed level, such as per-type naming and the
    /// final timing line.
    /// </summary>
    public IDiagnosticsBuilder Verbose()
    {
        _settings.LogLevel = Verbosity.Detailed;
        return this;
    }

    public IDiagnosticsBuilder WithLogger(Action<string> logger)
    {
        // A later call replaces the earlier logger; without one, Log writes nothing at any level.
        _settings.LogWriter = logger;
        return this;
    }
}
