/*
 * Fills a ServiceProvider with the generator's components. Six calls pair a first type with a
 * second class, and four name one concrete class, so UniqueNameRegistry and OperationNameResolver
 * are asked for by class.
 */
using App.Descriptors;
using Converters;
using SchemaGeneration;
using SimpleServiceProvider;

namespace App.Bindings
{
    internal class ServiceRegistrar
    {
        public static void RegisterServices(ServiceProvider service)
        {
            service.Add<IOperationNamer, TypeNameResolver>();
            service.Add<IHttpMethodMapper, IdentifierQuoter>();
            service.Add<IdentifierDeduplicator>();
            service.Add<UniqueNameRegistry>();
            service.Add<OperationNameResolver>();
            service.Add<PathNormalizer>();
            // SchemaTypeWriter's constructor asks for an EmitOptions, the type paired here with
            // JavaTypeRenderer.
            service.Add<EmitOptions, JavaTypeRenderer>();
            service.Add<ITypeMapper, JavaTypeMapper>();
            service.Add<IAnnotationWriter, JavaValidationAnnotator>();
            service.Add<IGeneratorOptions, JavaTypeRegistrar>();
        }
    }
}
