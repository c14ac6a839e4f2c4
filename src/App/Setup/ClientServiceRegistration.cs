/*
 * Fills a ServiceProvider with the client generator's services. A missing options object is
 * replaced by one with default settings. The shared ServiceRegistration registrations run first,
 * and then the options instance and each generator interface are bound to their implementations.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.OpenApi.Models;
using SimpleServiceProvider;
using App.Setup;
using Facades;
using SchemaGeneration;

namespace App.Setup
{
    internal class ClientServiceRegistration
    {
        public static void RegisterClientServices(ServiceProvider services, ClientGeneratorOptions? options = null)
        {
            // Callers may omit options; the defaults then reach every service that resolves
            // ClientGeneratorOptions.
            options ??= new ClientGeneratorOptions();

            ServiceRegistration.RegisterServices(services);
            services.Add<ClientGeneratorOptions>(options);
            services.Add<ITemplateReferenceService, ParameterReferenceNamer>();
            services.Add<TemplateReferenceProcessor>();
            services.Add<IReturnTypeGenerator, ReturnTypeGenerator>();
            services.Add<ISignatureGenerator, TemplatedMethodNameGenerator>();
            services.Add<IHttpCallGenerator, RestClientCodeGenerator>();
            services.Add<IClientGenerator, ClientClassGenerator>();
        }
    }
}
