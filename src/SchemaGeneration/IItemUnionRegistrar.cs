/*
 * Registers the oneOf or anyOf members of a schema as a union.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface IItemUnionRegistrar
    {
        void Register(string unionName, OpenApiSchema items);
    }
}
