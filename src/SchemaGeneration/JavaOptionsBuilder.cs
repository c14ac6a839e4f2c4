using System;
using JetBrains.Annotations;
using EvteNia.Java.Http.Shared.Options.Fluent;

namespace SchemaGeneration;

/// <summary>
/// Java specific settings.
/// </summary>
[UsedImplicitly]
internal class JavaOptionsBuilder : EvteNia.Java.Http.Shared.Options.Fluent.IJavaOptionsBuilder
{
    private readonly ClientGeneratorOptions m_options;

    [UsedImplicitly]
    public JavaOptionsBuilder(ClientGeneratorOptions options)
    {
        m_options = options ?? throw new ArgumentNullException(nameof(options));
    }

    /// <summary>
    /// Instructs the generator to use records instead of classes for models.
    /// </summary>
    /// <returns></returns>
    public EvteNia.Java.Http.Shared.Options.Fluent.IJavaOptionsBuilder WithRecordsForModels()
    {
        // Each fluent method changes only the option setter it calls.
        m_options.SetEnableRecords(true);
        return this;
    }

    /// <summary>
    /// Instructs the generator to use POJOs instead of records for models.
    /// </summary>
    /// <returns></returns>
    public EvteNia.Java.Http.Shared.Options.Fluent.IJavaOptionsBuilder WithPojosForModels()
    {
        m_options.SetEnableRecords(false);
        return this;
    }

    /// <summary>
    /// Instructs the generator to add validation annotations.
    /// </summary>
    /// <returns></returns>
    public EvteNia.Java.Http.Shared.Options.Fluent.IJavaOptionsBuilder WithValidationAnnotations()
    {
        m_options.SetEnableValidationAnnotations(true);
        return this;
    }

    /// <summary>
    /// Instructs the generator to add documentation.
    /// </summary>
    /// <returns></returns>
    public EvteNia.Java.Http.Shared.Options.Fluent.IJavaOptionsBuilder WithDocumentation()
    {
        m_options.SetEnableDocumentation(true);
        return this;
    }

    /// <summary>
    /// Instructs the generator to use Lombok for models.
    /// </summary>
    /// <returns></returns>
    public EvteNia.Java.Http.Shared.Options.Fluent.IJavaOptionsBuilder WithLombok()
    {
        // WithLombok turns Lombok on and records off, overriding an earlier WithRecordsForModels;
        // the order of calls matters.
        m_options.SetEnableLombok(true);
        m_options.SetEnableRecords(false);
        return this;
    }

    /// <summary>
    /// Instructs the generator to use a custom method naming rule.
    /// </summary>
    /// <param name="methodNamesRule">A function that takes the method name and returns a new one.</param>
    /// <returns></returns>
    public EvteNia.Java.Http.Shared.Options.Fluent.IJavaOptionsBuilder WithMethodNames(Func<EvteNia.Http.Shared.IMethodNameContext, string> methodNamesRule)
    {
        // A later call replaces an earlier rule; the rule is called once per operation during name
        // assignment.
        m_options.MethodNamesRule = methodNamesRule;
        return this;
    }

    /// <summary>
    /// Instructs the generator to use a custom threshold for options objects.
    /// </summary>
    /// <param name="threshold">The maximum number of properties before consolidating into an Options object.</param>
    /// <returns></returns>
    public EvteNia.Java.Http.Shared.Options.Fluent.IJavaOptionsBuilder WithOptionsObjectThreshold(int threshold)
    {
        m_options.SetOptionsObjectThreshold(threshold);
        return this;
    }
}
