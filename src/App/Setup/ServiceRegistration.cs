using JetBrains.Annotations;
using SchemaGeneration;
using SimpleServiceProvider;

namespace App.Setup;

internal static class ServiceRegistration
{
    /// <summary>
    /// Registers all Java Spring dependencies with the provided service provider.
    /// </summary>
    /// <param name="serviceProvider">The service provider to register the dependencies with.</param>
    [UsedImplicitly]
    public static void RegisterServices(ServiceProvider serviceProvider)
    {
        // Each Add maps an interface to the implementation that will be resolved for it; adding
        // another mapping for the same interface may change which implementation is used.
        serviceProvider.Add<IParameterTypeResolver, ParameterNameNormalizer>();
        serviceProvider.Add<IResponseModelConverter, OperationSignatureBuilder>();
        serviceProvider.Add<IInlineModelWriter, InlineModelWriter>();
        serviceProvider.Add<IClientNameBuilder, JavaTypeNameMapper>();
        serviceProvider.Add<IJavaMethodNameResolver, MethodNameResolver>();
        serviceProvider.Add<IResponseBodyWriter, ResponseBodyWriter>();
        serviceProvider.Add<IOptionsValidator, OptionsValidator>();
        serviceProvider.Add<ITemplateReferenceService, ParameterReferenceNamer>();
        serviceProvider.Add<INamingService, JavaNamingService>();
    }
}
