using System;
using Builders;

namespace SchemaGeneration
{
    /// <summary>
    /// One member of a union return type: a type template, a type of the document, a CLR type or
    /// only a name.
    /// </summary>
    internal class UnionMember
    {
        public ConvertedValue? ConvertedType { get; set; }

        public BindingInfo? DotNetType { get; set; }

        public Type? MemberType { get; set; }

        public string? TypeName { get; set; }
    }
}
