using App.Descriptors;
using App.Options;
using App.Setup;
using Builders;
using CodeGen;
using Converters;
using Facades;
using SchemaGeneration;
using SimpleServiceProvider;

namespace d;

/// <summary>
/// One generation run from an OpenAPI source. Setup loads the source with the caller's settings,
/// then builds the document of Java classes; Execute writes that document later.
/// </summary>
internal class OpenApiGenerationContext
{
    private ApiModel? _model;
    private SpringOptions? _options;

    /// <summary>
    /// Loads the source (a URL, a file path or the document's text) with strict validation and the
    /// operation and header filters of the settings.
    /// </summary>
    public void InitializeFromOpenApi(string source, SpringOptions options, OpenApiSettings settings)
    {
        var filters = new OperationFilters();
        filters.SetEnabled(settings.GetEnabled());
        filters.SetOperationFilter(settings.OperationFilter);
        filters.SetHeaderFilter(settings.HeaderFilter);
        _model = OpenApiLoader.LoadFromSource(source, filters);
        _options = options;
    }

    /// <summary>
    /// Makes the run's document and adds one client class per tag to it, built with the caller's
    /// options.
    /// </summary>
    public ApiDocument BuildModel()
    {
        if (_model == null || _options == null)
            throw new InvalidOperationException("InitializeFromOpenApi must run before BuildModel.");

        var document = GeneratorFactory.CreateGenerator();
        var services = new ServiceProvider();
        App.Metadata.ServiceRegistration.RegisterServices(services, _options);
        services.Add<IGenerationContext>(document);
        services.Add(new ConversionContext());
        services.Add<TypeResolver>();
        services.Add<INameSanitizer, Converters.NameConverter>();
        services.Add<OperationTypeResolver>();
        services.Add<IMemberResolver>(provider => provider.Get<OperationTypeResolver>());
        services.Add<IUnionMemberConverter>(provider => provider.Get<OperationTypeResolver>());
        services.Add<IUnionConverter, UnionTypeConverter>();
        services.Add<IResponseConverter, CollectionResponseConverter>();
        services.Add<IArrayDictionaryConverter, ArrayDictionaryConverter>();
        services.Add<ApiOperationFactory>();

        var factory = services.Get<ApiOperationFactory>();
        var operations = _model.Operations.Select(factory.Create).ToList();
        services.Get<IClientGenerator>().GenerateClientGroups(document, operations, _options, services.Get<TemplateReferenceProcessor>());
        return document;
    }
}
