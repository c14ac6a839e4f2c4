using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// An object-type converter the dispatcher can choose: its priority, whether it takes a
    /// schema, and the registration it does.
    /// </summary>
    internal interface GeneratorBase
    {
        int GetRegisteredTypeCount();

        bool HasRegisteredType(string typeName, OpenApiSchema schema);

        void AddRegisteredType(string typeName, OpenApiSchema schema);
    }
}
