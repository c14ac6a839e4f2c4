using Builders;
using Facades;

namespace App.Descriptors
{
    /// <summary>
    /// What a schema node resolved to in this run; one per node (ConversionContext.GetSchemaInfo).
    /// </summary>
    internal class MemberResolution
    {
        public SchemaNode Schema { get; set; } = null!;

        /// <summary>
        /// The type the node was bound to, once the model classes are written.
        /// </summary>
        public BindingInfo? Binding { get; set; }
    }
}
