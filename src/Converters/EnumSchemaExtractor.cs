using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using App.Descriptors;
using Builders;
using Facades;
using SchemaGeneration;

namespace Converters
{
    /// <summary>
    /// Adds a Java enum to the document for each string enum schema. The document's enum registry
    /// writes the constants of a CLR enum type, so that type is built at run time with the
    /// schema's values as its constant names. An enum of another base type gets no Java enum and
    /// is written as its base type.
    /// </summary>
    internal class EnumSchemaExtractor
    {
        private readonly IDiagnostics _namingConvention;
        private readonly ConversionContext _context;
        private readonly ClientOptionsBase _options;
        private readonly IGeneratorOptions _generatorOptions;

        public EnumSchemaExtractor(IDiagnostics namingConvention, ConversionContext context, ClientOptionsBase options, IGeneratorOptions generatorOptions)
        {
            _namingConvention = namingConvention;
            _context = context;
            _options = options;
            _generatorOptions = generatorOptions;
        }

        /// <summary>
        /// Binds each enum schema's key to its enum, as SchemaExtractor binds models.
        /// </summary>
        public void Extract(IGenerationContext definition, List<SchemaNode> schemas)
        {
            foreach (var schema in schemas.Where(s => s.Kind == SchemaKind.Enum && s.EnumDetails?.BaseClass?.Key == "string"))
            {
                // An empty value cannot name a constant.
                var values = schema.EnumDetails!.Values.Where(value => value.Length > 0).Distinct().ToList();
                if (values.Count == 0)
                {
                    continue;
                }

                var enumType = CreateEnumType(_namingConvention.ToTypeName(schema.Name), values);
                _generatorOptions.AddEnum(definition, enumType, _options, _ => { }, out EnumOutput output);
                _context.SchemaValues[schema.Key] = output;
                _context.GetSchemaInfo(schema).Binding = output;
            }
        }

        private static Type CreateEnumType(string name, List<string> values)
        {
            var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("EvteNia.Enums"), AssemblyBuilderAccess.Run);
            var builder = assembly.DefineDynamicModule("EvteNia.Enums").DefineEnum(name, TypeAttributes.Public, typeof(int));
            for (int i = 0; i < values.Count; i++)
            {
                builder.DefineLiteral(values[i], i);
            }
            return builder.CreateType();
        }
    }
}
