using System.Collections.Generic;
using Converters;

namespace App.Descriptors
{
    /// <summary>
    /// How the target language writes the types the converters emit: the replacement templates of
    /// type placeholders, format mapping, union types, and the shared files of union and named
    /// dictionary types.
    /// </summary>
    internal interface EmitOptions
    {
        /// <summary>
        /// When set, string formats are not mapped to their own types.
        /// </summary>
        bool DisableFormatMapping { get; }

        /// <summary>
        /// The template that replaces a type expression such as "$type", or the value itself when
        /// there is none.
        /// </summary>
        string RenderValue(string value, bool allowReplacement, bool isCompound);

        string RenderAlias(string name, string target);

        string DictionaryTypesName();

        string UnionTypesName();

        /// <summary>
        /// The declaration of a union type with the given member types.
        /// </summary>
        string RenderInterface(string name, List<string> properties);

        /// <summary>
        /// Whether a union may be written from its references by RenderCustomUnion.
        /// </summary>
        bool SupportsCustomUnions();

        /// <summary>
        /// A union's own declaration made from its references, or null to write the default one.
        /// </summary>
        string? RenderCustomUnion(string typeName, IReadOnlyList<ReferenceInfo> references);

        /// <summary>
        /// The import lines the union file needs for a kind of union it holds.
        /// </summary>
        IEnumerable<string> GetImports(ClassificationFlag flag);

        string RenderComment(string text);
    }
}
