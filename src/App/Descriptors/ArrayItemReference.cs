using Builders;

namespace App.Descriptors
{
    /// <summary>
    /// An array type of the document, written as <c>List&lt;Item&gt;</c>. The item is a CLR type,
    /// a binding or a converted value.
    /// </summary>
    internal class ArrayItemReference : BindingInfo
    {
        public ArrayItemReference(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }
}
