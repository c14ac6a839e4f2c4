using Builders;

namespace App.Descriptors
{
    /// <summary>
    /// A generic component type of the document, such as a paged collection, before its type
    /// arguments are given.
    /// </summary>
    internal class ComponentReference : BindingInfo
    {
    }
}
