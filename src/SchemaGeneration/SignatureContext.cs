using System.Collections.Generic;

namespace SchemaGeneration
{
    /// <summary>
    /// What OperationSignatureBuilder found while building an argument list.
    /// </summary>
    internal class SignatureContext
    {
        public string Arguments { get; set; } = string.Empty;

        public int RequiredCount { get; set; }

        public int OptionalCount { get; set; }

        /// <summary>True when the parameters were packed into one options argument.</summary>
        public bool IsPacked { get; set; }

        public string? OptionsTypeName { get; set; }

        public List<OperationParameter>? PackedParameters { get; set; }

        /// <summary>True when some parameter type is a union ("A | B").</summary>
        public bool HasUnionType { get; set; }

        public List<ParameterTemplateType>? TemplateTypes { get; set; }
    }
}
