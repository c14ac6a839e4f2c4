using Builders;

namespace Converters
{
    /// <summary>
    /// A union type the union path wrote into the union types file. As a binding it stands for the
    /// union, so a placeholder bound to it becomes the union's name.
    /// </summary>
    internal class UnionTypeReference : BindingInfo
    {
        public UnionTypeReference(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
