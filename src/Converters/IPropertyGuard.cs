using Facades;

namespace Converters
{
    /// <summary>
    /// Tells the properties whose type may differ between the schemas that declare them.
    /// </summary>
    internal interface IPropertyGuard
    {
        bool IsExpandable(PropertyDefinition property);
    }
}
