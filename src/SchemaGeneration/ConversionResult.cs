using System;
using System.Collections.Generic;
using Builders;

namespace SchemaGeneration
{
    /// <summary>
    /// The return type of an operation as the response converters give it. The first of Value,
    /// UnionMembers, Binding and ClrType that is set is the type; a result with none of them
    /// and no DefaultType stands for void.
    /// </summary>
    internal class ConversionResult
    {
        /// <summary>A type template.</summary>
        public ConvertedValue? Value { get; set; }

        /// <summary>A type of the document.</summary>
        public BindingInfo? Binding { get; set; }

        /// <summary>A CLR type, which the engine writes as its Java type.</summary>
        public Type? ClrType { get; set; }

        /// <summary>A readable name of the type, e.g. "Pet | Tag" for a union.</summary>
        public string? DefaultType { get; set; }

        /// <summary>The members of a union type.</summary>
        public List<UnionMember>? UnionMembers { get; set; }

        public string? MediaType { get; set; }

        public bool IsConverted { get; set; }

        public string? Description { get; set; }
    }
}
