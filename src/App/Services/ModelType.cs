using System.Reflection;
using Builders;

namespace App.Services;

/// <summary>
/// A type of the document seen as a CLR type: the builder state of its members and the definition
/// it was made from.
/// </summary>
internal class ModelType : TypeDelegator
{
    public BuilderContext? Context { get; init; }

    public object? Definition { get; init; }
}
