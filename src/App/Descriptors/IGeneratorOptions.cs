/*
 * Declares how model classes, enums and files are added to a run's document: each method takes the
 * run's generation context, optional client options and a configure callback, and returns what it
 * created through an out parameter.
 */
using System;
using Builders;
using CodeGen;
using Converters;
using Facades;
using SchemaGeneration;

namespace App.Descriptors
{
    /// <summary>
    /// Adds model classes, enums and files to the document of a run.
    /// </summary>
    internal interface IGeneratorOptions
    {
        void AddTypeByName(IGenerationContext definition, string typeName, ClientOptionsBase? options, Action<ModelTypeDefinition> configure, out ModelDefinition model);

        void AddEnum(IGenerationContext definition, Type enumType, ClientOptionsBase? options, Action<EnumTypeDefinition> configure, out EnumOutput output);

        void AddFile(IGenerationContext definition, string fileName, string location, ClientOptionsBase? options, Action<FileDefinition> configure, out FileOutput output);
    }
}
