using App.Descriptors;
using Builders;

namespace Converters
{
    /// <summary>
    /// A generic component closed over its type arguments.
    /// </summary>
    internal class ResolvedReference : BindingInfo
    {
        public ResolvedReference(ComponentReference generic, BindingInfo[] arguments)
        {
            Generic = generic;
            Arguments = arguments;
        }

        public ComponentReference Generic { get; }

        public BindingInfo[] Arguments { get; }
    }
}
