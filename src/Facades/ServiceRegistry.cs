/*
 * Registers in a ServiceProvider the services that turn a parsed OpenAPI document into an
 * ApiModel: options, document conversion, operation extraction, document fetching and schema
 * registration. Most entries pair an interface with an implementation. Factory entries build their
 * objects by hand where the constructor arguments come from other registrations or from fixed
 * lists. The caller's OperationFilters becomes the provider's filters, and a new instance is used
 * when it is null.
 */
using SimpleServiceProvider;
using App.Setup;
using App.Schemas;
using CodeGen;
using SchemaGeneration;

namespace Facades;

internal static class ServiceRegistry
{
    public static void RegisterServices(ServiceProvider services)
    {
        // Null filters make the registration below supply a new OperationFilters.
        RegisterServices(services, null!);
    }

    public static void RegisterServices(ServiceProvider services, OperationFilters filters)
    {
        // Register options
        services.Add<OperationFilters>(_ => filters ?? new OperationFilters());

        // Register document conversion services
        services.Add<ApiModelMapper, DocumentConversionService>();
        services.Add<IReachableSchemaCollector, ReachableSchemaCollector>();
        services.Add<ITypeNameResolver, TypeNameResolver>();
        services.Add<ISchemaRegistrar, SchemaRegistrar>();
        services.Add<IPrimitiveTypeRegistrar, PrimitiveTypeRegistrar>();
        services.Add<IDocumentProcessingPipeline, DocumentProcessingPipeline>();
        services.Add<TypeRegistry, SchemaTypeRegistry>();
        // The kind rules are created here in a fixed order, from ReferenceSchemaKindRule to
        // FallbackSchemaKindRule, and passed to SchemaKindResolver as one list. A new rule has to
        // be added to this list.
        services.Add<ISchemaKindResolver>(_ =>
            new SchemaKindResolver(new List<ISchemaKindRule>
            {
                new ReferenceSchemaKindRule(),
                new ArraySchemaKindRule(),
                new EnumSchemaKindRule(),
                new ObjectSchemaKindRule(),
                new PrimitiveSchemaKindRule(),
                new CompositionSchemaKindRule(),
                new MapSchemaKindRule(),
                new FallbackSchemaKindRule()
            }));

        // Register operation services
        services.Add<IPathNormalizer, PathNormalizer>();
        services.Add<IParameterNameResolver, ParameterNameResolver>();
        services.Add<IMediaTypeSelector, MediaTypeSelector>();
        services.Add<IOperationNameResolver, App.Bindings.OperationNameResolver>();
        services.Add<IHttpMethodResolver, HttpMethodResolver>();
        services.Add<IDocumentPreprocessor, DocumentPreprocessor>();
        // These factories fetch their dependencies from the provider, so the parameter, request
        // body, response, operation context and security services each depend on the registrations
        // they request, such as TypeRegistry and IDocumentPreprocessor.
        services.Add<IParameterExtractor>(provider =>
            new ParameterExtractor(provider.Get<TypeRegistry>(), provider.Get<IDocumentPreprocessor>()));
        services.Add<IRequestBodyExtractor>(provider =>
            new RequestBodyExtractor(provider.Get<TypeRegistry>(), provider.Get<IParameterExtractor>()));
        // ResponseExtractor and OperationContextExtractor are registered under the class type
        // itself, with a default subclass supplied.
        services.Add<ResponseExtractor>(provider =>
            new DefaultResponseExtractor(provider.Get<IParameterExtractor>()));
        services.Add<ISecurityExtractor, SecurityExtractor>();
        services.Add<OperationContextExtractor>(provider =>
            new DefaultOperationContextExtractor(
                provider.Get<TypeRegistry>(),
                provider.Get<IRequestBodyExtractor>(),
                provider.Get<ResponseExtractor>(),
                provider.Get<ISecurityExtractor>()));
        // OpenApiLoader uses this fetcher to download http and https sources.
        services.Add<IDocumentFetcher, DocumentFetcher>();

        // Register schema registrars
        services.Add<ISchemaNameSanitizer, SchemaNameSanitizer>();
        services.Add<IComponentSchemaRegistrar, ComponentSchemaRegistrar>();
        services.Add<IPathSchemaRegistrar, PathSchemaRegistrar>();
        services.Add<ICallbackSchemaRegistrar, CallbackSchemaRegistrar>();
        services.Add<IParameterSchemaRegistrar, ParameterSchemaRegistrar>();
        services.Add<IHeaderSchemaRegistrar, HeaderSchemaRegistrar>();
        services.Add<IResponseSchemaRegistrar, ResponseSchemaRegistrar>();
        services.Add<ISchemaReferenceWalker, SchemaReferenceWalker>();
        services.Add<IDocumentTagRegistrar, DocumentTagRegistrar>();
        services.Add<IEnumSchemaRegistrar, WebhookSchemaExtractor>();
        services.Add<IRequestBodySchemaRegistrar, RequestBodySchemaRegistrar>();
        // Builds the schema visitor from its parts: both converters share the provider's kind
        // resolver, type registry and type name resolver. The dispatcher receives the converter
        // list, and UnionSchemaVisitor wraps the dispatcher.
        services.Add<ISchemaVisitor>(provider =>
        {
            var kindResolver = provider.Get<ISchemaKindResolver>();
            var typeRegistry = provider.Get<TypeRegistry>();
            var typeNameResolver = provider.Get<ITypeNameResolver>();
            var converters = new List<GeneratorBase>
            {
                new SchemaConverter(typeRegistry, kindResolver, typeNameResolver),
                new CompositeSchemaConverter(typeRegistry, kindResolver, typeNameResolver)
            };
            var dispatcher = new SchemaConverterDispatcher(kindResolver, converters);
            return new UnionSchemaVisitor(kindResolver, dispatcher);
        });
        services.Add<IArraySchemaProcessor, ArraySchemaProcessor>();
        services.Add<IItemUnionRegistrar, ItemUnionRegistrar>();
        services.Add<ISchemaCompositionRegistrar, SchemaCompositionRegistrar>();
        services.Add<IDiscriminatorRegistrar, DiscriminatorRegistrar>();
        services.Add<IAdditionalPropertiesRegistrar, AdditionalPropertiesRegistrar>();
        services.Add<ISchemaDependencyRegistrar, SchemaDependencyRegistrar>();
    }
}
