/*
 * Converts text and OpenAPI type information into type names: it capitalizes, Pascal-cases, and
 * names references and primitives.
 */
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface ITypeNameResolver
    {
        string CapitalizeFirstLetter(string text);

        string ToPascalCase(string text);

        string PrepareReferenceTypeName(ReferenceType? referenceType, string id);

        string MapPrimitiveType(string type, string format);
    }
}
