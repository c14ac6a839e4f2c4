using App.Bindings;
using App.Descriptors;
using App.Metadata;
using App.Options;
using App.Setup;
using Builders;
using CodeGen;
using Converters;
using Facades;
using SchemaGeneration;
using SimpleServiceProvider;

namespace OpenApiGeneration;

/// <summary>
/// One generation run from an OpenAPI source. Setup loads the source with the caller's settings,
/// then builds the document of Java classes; Execute writes that document later.
/// </summary>
internal class OpenApiGenerationContext
{
    private ApiModel? _model;
    private SpringOptions? _options;
    private OpenApiSettings? _settings;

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
        _settings = settings;
    }

    /// <summary>
    /// Makes the run's document and adds to it a model class per object schema, a Java enum per
    /// string enum schema, the files of union and named map types, then one client class per tag,
    /// all built with the caller's options.
    /// </summary>
    public ApiDocument BuildModel()
    {
        if (_model == null || _options == null || _settings == null)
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
        RegisterModelServices(services, _settings);

        // The model step: class shells bound to their schema keys (SchemaExtractor), the enums,
        // the union and named map types, then the members of every class (OperationEnricher), so
        // the fields and the clients below find each type bound.
        var context = services.Get<ConversionContext>();
        context.Schemas.AddRange(_model.Schemas);
        services.Get<ISchemaExtractor>().Extract(document, _model.Schemas);
        services.Get<EnumSchemaExtractor>().Extract(document, _model.Schemas);
        AddUnionTypes(services, document, _model.Schemas);
        services.Get<IEntryProcessor>().ProcessEntries();

        var factory = services.Get<ApiOperationFactory>();
        var operations = _model.Operations.Select(factory.Create).ToList();
        services.Get<IClientGenerator>().GenerateClientGroups(document, operations, _options, services.Get<TemplateReferenceProcessor>());
        return document;
    }

    /// <summary>
    /// The union path, after the model classes so that union members find them bound: the named
    /// maps (ModelTypeExtractor), then the oneOf/anyOf unions, grouped by SchemaMerger and written
    /// by SchemaEmitter into the file the emit options name. Each union written is bound under its
    /// schema key, so the fields, map values, array items and results of it take its Java type.
    /// </summary>
    private static void AddUnionTypes(ServiceProvider services, IGenerationContext document, List<SchemaNode> schemas)
    {
        var options = services.Get<ClientOptionsBase>();
        services.Get<ModelTypeExtractor>().ExtractTypes(document, schemas, options);
        var result = services.Get<ISchemaMerger>().Merge(schemas);
        if (!result.GetItems().Any())
            return;

        var emitter = services.Get<ISchemaEmitter>();
        var written = new List<VisitState>();
        emitter.Initialize(document);
        services.Get<IGeneratorOptions>().AddFile(document, services.Get<EmitOptions>().UnionTypesName(), null, options, file =>
        {
            emitter.RegisterHandler(file, result);
            file.Configure(module => written.AddRange(result.GetItems().Where(state => emitter.TryEmit(module, state))));
        }, out var output);

        var context = services.Get<ConversionContext>();
        foreach (var state in written)
        {
            var union = new UnionTypeReference(state.Name);
            context.SchemaValues[state.Schema.Key] = union;
            context.GetSchemaInfo(state.Schema).Binding = union;
        }
        context.RegisterOutput(output);
    }

    /// <summary>
    /// The converters of the model step and the services they take.
    /// </summary>
    private void RegisterModelServices(ServiceProvider services, OpenApiSettings settings)
    {
        ServiceRegistrar.RegisterServices(services);
        services.Add(settings);
        services.Add<ClientOptionsBase>(_options!);
        services.Add(services.Get<ConversionContext>().ComponentFinder);
        services.Add<FeatureOptions, FeatureFlags>();
        services.Add<SchemaNameConverter>();
        services.Add<IDiagnostics>(provider => provider.Get<SchemaNameConverter>());
        services.Add<INameProvider>(provider => provider.Get<SchemaNameConverter>());
        services.Add<ISchemaExtractor, SchemaExtractor>();
        services.Add<IComponentProcessor, ComponentSchemaResolver>();
        services.Add<IPropertyProcessor, PropertySchemaResolver>();
        services.Add<EnumSchemaExtractor>();
        services.Add<IEntryProcessor, OperationEnricher>();
        services.Add<ISchemaEnricher, SchemaEnricher>();
        services.Add<IItemCollector, ParentModelCollector>();
        services.Add<IConflictChecker, ConflictDetector>();
        services.Add<IPropertyMerger, PropertyMerger>();
        services.Add<IPropertyGuard>(provider =>
        {
            var names = provider.Get<SchemaNameConverter>();
            return new PropertyTypeEmitter(names.ToPascalCase, names.ToDeletedName, names.HasSchemaReference, names.ToTypeName);
        });
        services.Add<IPropertyEmitter, PropertyEmitter>();
        services.Add<ITypeWriter, SchemaTypeWriter>();
        services.Add<TypeLoader>();
        services.Add<Converters.TypeTemplateBuilder>();
        services.Add<ModelTypeExtractor>();
        services.Add<ISchemaMerger, SchemaMerger>();
        services.Add<IDescriptorBuilder, DescriptorBuilder>();
        services.Add<ICycleChecker, ReferenceCycleChecker>();
        services.Add<ISchemaEmitter, SchemaEmitter>();
        services.Add<IGenerationSink, UnionTypeWriter>();
    }
}
