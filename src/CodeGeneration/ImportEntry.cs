using System;

namespace CodeGeneration
{
    /// <summary>
    /// One placeholder of a type template and the CLR type that replaces it.
    /// </summary>
    internal class ImportEntry
    {
        public string Placeholder { get; init; } = string.Empty;

        public Type? Type { get; init; }
    }
}
