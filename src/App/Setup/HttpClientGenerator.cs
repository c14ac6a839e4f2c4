using System.Collections.Generic;
using System.Linq;
using Microsoft.OpenApi.Models;
using SimpleServiceProvider;
using App.Setup;
using Facades;
using SchemaGeneration;

namespace App.Setup
{
    /// <summary>
    /// Registers the JVM web-client generators and their helpers in the service container.
    /// </summary>
    internal class ClientServiceRegistration
    {
        /// <summary>
        /// When no options are given, a default set is created and registered, so later resolutions
        /// of ClientGeneratorOptions always get an instance.
        /// </summary>
        public static void RegisterClientServices(ServiceProvider services, ClientGeneratorOptions? options = null)
        {
            options ??= new ClientGeneratorOptions();

            // The shared services are registered first, and the client-specific registrations
            // follow them.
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

namespace App.Schemas
{
    internal class SchemaConverter : SchemaTypeGeneratorBase
    {
        public override int GetRegisteredTypeCount()
        {
            return 100;
        }

        public SchemaConverter(TypeRegistry typeRegistry, ISchemaKindResolver schemaKindResolver, ITypeNameResolver typeNameResolver)
            : base(typeRegistry, schemaKindResolver, typeNameResolver)
        {
        }

        /// <summary>
        /// Schemas that use allOf return false here. Every other schema returns true, including
        /// ones with no properties at all.
        /// </summary>
        public override bool HasRegisteredType(string name, OpenApiSchema schema)
        {
            if (schema.AllOf?.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds an object definition from the schema and registers it under the schema name
        /// together with the raw schema.
        /// </summary>
        public override void AddRegisteredType(string name, OpenApiSchema schema)
        {
            // The class name is resolved before the properties are built, because BuildProperties
            // receives it.
            string className = ResolveSchemaReference(name, schema);
            var expandableFields = GetExpandableFields(schema);

            var objectDefinition = new ObjectDefinition
            {
                Properties = BuildProperties(schema, className, expandableFields),
                RequiredProperties = schema.Required?.ToList() ?? new List<string>()
            };
            objectDefinition.SetAdditionalPropertiesAllowed(GetAdditionalPropertiesAllowed(schema));
            objectDefinition.SetAdditionalPropertiesType(GetAdditionalPropertiesTypeName(schema));
            objectDefinition.SetMinProperties(schema.MinProperties);
            objectDefinition.SetMaxProperties(schema.MaxProperties);
            objectDefinition.SetDefaultValue(ConvertExampleValue(schema.Default));
            objectDefinition.SetNullable(schema.Nullable);
            objectDefinition.SetDiscriminator(BuildDiscriminator(schema));

            var schemaNode = new SchemaNode()
            {
                ClassName = className,
                SchemaName = name,
            };
            schemaNode.SetKind(SchemaKind.Object);
            schemaNode.SetDefinition(objectDefinition);

            typeRegistry.Register(name, schemaNode, schema);
        }
    }
}
