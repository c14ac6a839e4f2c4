using System;
using Facades;

namespace Converters
{
    /// <summary>
    /// One property as the annotation writer sees it: its Java name and type, its JSON name, and the
    /// constraints to write as validation annotations (null when none are to be written).
    /// </summary>
    internal interface IPropertyContext
    {
        /// <summary>
        /// A CLR type or a binding of the document; null when the property is written by Fallback.
        /// </summary>
        object? PropertyType { get; }

        string? JsonName { get; }

        Action? Fallback { get; }

        string GetName();

        string? GetDescription();

        bool IsRequired();

        PropertyDefinition? GetConstraints();
    }
}
