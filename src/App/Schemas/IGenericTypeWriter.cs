using App.Descriptors;
using CodeGen;

namespace App.Schemas;

/// <summary>
/// Writes generic component types into the document.
/// </summary>
internal interface IGenericTypeWriter<out T>
{
    /// <summary>
    /// Adds the generic class of a component family; reference is the handle its closings use.
    /// </summary>
    void AddGenericType(string typeName, Action<IEnumBuilder> configure, out ComponentReference reference);
}
