/*
 * Names the enum kinds String, Number, Boolean and Mixed as values.
 */
namespace SchemaGeneration
{
    internal enum EnumKind
    {
        String,
        Number,
        Boolean,
        Mixed
    }
}
