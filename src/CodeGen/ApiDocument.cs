using Builders;

namespace CodeGen;

/// <summary>
/// The document of one run, which the generators fill and the engine writes. It is also the
/// generation context the converters receive.
/// </summary>
internal interface ApiDocument : IGenerationContext
{
    /// <summary>
    /// The classes added so far, in the order they were added.
    /// </summary>
    IReadOnlyList<ClassFile> Classes { get; }

    ClassFile AddClass(string className, Action<ClassFile> configure);
}
