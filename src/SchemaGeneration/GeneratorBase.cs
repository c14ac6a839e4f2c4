using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// An object-type converter the dispatcher can choose: its priority, whether it takes a
    /// schema, and the registration it does.
    /// </summary>
    internal interface GeneratorBase
    {
        int GetPriority();

        bool CanRegister(string typeName, OpenApiSchema schema);

        void Register(string typeName, OpenApiSchema schema);
    }
}
