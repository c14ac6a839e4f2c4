/*
 * Names the three ways a union schema combines its member schemas.
 */
namespace SchemaGeneration
{
    internal enum UnionKind
    {
        OneOf,
        AnyOf,
        AllOf
    }
}
