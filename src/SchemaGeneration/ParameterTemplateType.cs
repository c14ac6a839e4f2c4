using System;
using Builders;

namespace SchemaGeneration
{
    /// <summary>
    /// A parameter type that needs its own placeholder, e.g. "$paramidType", and the type bound
    /// to it: a binding, a type template or a CLR type.
    /// </summary>
    internal class ParameterTemplateType
    {
        private readonly object? _type;

        public ParameterTemplateType(string name, object? type)
        {
            Name = name;
            _type = type;
        }

        public string Name { get; }

        public BindingInfo? GetBinding() => _type as BindingInfo;

        public ConvertedValue? GetValue() => _type as ConvertedValue;

        public Type? GetClrType() => _type as Type;
    }
}
