using App.Descriptors;
using Facades;

namespace Converters
{
    /// <summary>
    /// Describes the type a union member stands for.
    /// </summary>
    internal interface IDescriptorBuilder
    {
        TypeDescriptor Build(SchemaNode schema);

        TypeDescriptor BuildFromReference(ReferenceNode reference);
    }
}
