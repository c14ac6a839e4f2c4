using System;

namespace Converters
{
    /// <summary>
    /// Adds the type parameters of a generic type.
    /// </summary>
    internal interface ITypeNameWriter
    {
        void AddTypeParameter(string name, Action<IRequiredWriter> configure);

        void AddTypeParameter(string name, string? constraint);
    }
}
