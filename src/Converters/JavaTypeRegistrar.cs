/*
 * Forwards registration of named model types, enums, classes and files into a generation context.
 * Each method checks its arguments, then casts the context to the registry interface for that
 * kind. It hands the configure callback to the registry and returns the registry's result through
 * the out parameter, so callers get the created definition or output directly. No state is kept
 * between calls; the context alone holds what is registered.
 */
namespace Converters
{
    using Builders;
    using Facades;
    using App.Setup;
    using App.Descriptors;
    using CodeGen;
    using SchemaGeneration;
    using System;

    /// <summary>
    /// Java registrar for types, enums, classes and files.
    /// </summary>
    internal class JavaTypeRegistrar : IGeneratorOptions
    {
        /// <summary>
        /// Registers a model type by name. The configure callback is wrapped in a lambda that uses
        /// ?.Invoke, so a null callback becomes a no-op. The context must implement ITypeRegistry,
        /// or the explicit cast throws InvalidCastException.
        /// </summary>
        public void AddTypeByName(
            IGenerationContext definition,
            string typeName,
            ClientOptionsBase? options,
            Action<ModelTypeDefinition> configure,
            out ModelDefinition model)
        {
            // This check runs before the cast, so a null context fails with ArgumentNullException
            // rather than with a cast or null-reference error.
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            // IsNullOrEmpty rejects both null and empty names, but a whitespace-only name passes
            // through to the registry.
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ArgumentException("Type name cannot be null or empty", nameof(typeName));
            }

            ((ITypeRegistry<IGenerationContext>)definition).AddType(
                typeName,
                (ModelTypeDefinition typeDefinition) => configure?.Invoke(typeDefinition),
                out model
            );
        }

        /// <summary>
        /// Unlike AddTypeByName, the configure callback goes to the enum registry as is, so what a
        /// null callback does depends on that registry.
        /// </summary>
        public void AddEnum(
            IGenerationContext definition,
            Type enumType,
            ClientOptionsBase? options,
            Action<EnumTypeDefinition> configure,
            out EnumOutput output)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            if (enumType == null)
            {
                throw new ArgumentNullException(nameof(enumType));
            }

            ((IEnumRegistry<IGenerationContext>)definition).AddEnum(enumType, configure, out output);
        }

        /// <summary>
        /// Follows the same pattern for classes: the context must also implement IClassRegistry,
        /// otherwise the explicit cast throws.
        /// </summary>
        public void AddClass(
            IGenerationContext definition,
            Type classType,
            ClientOptionsBase? options,
            Action<ClassDefinition> configure,
            out ClassOutput output)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            if (classType == null)
            {
                throw new ArgumentNullException(nameof(classType));
            }

            ((IClassRegistry<IGenerationContext>)definition).AddClass(classType, configure, out output);
        }

        /// <summary>
        /// Registers a file through IFileRegistry after checking that the context is not null and
        /// the file name is not null or empty.
        /// </summary>
        public void AddFile(
            IGenerationContext definition,
            string fileName,
            string location,
            ClientOptionsBase? options,
            Action<FileDefinition> configure,
            out FileOutput output)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("File name cannot be null or empty", nameof(fileName));
            }

            ((IFileRegistry<IGenerationContext>)definition).AddFile(fileName, configure, out output);
        }
    }
}
