namespace Converters
{
    /// <summary>
    /// A value and the key it is grouped by.
    /// </summary>
    internal class KeyedValue<TValue, TKey>
    {
        private readonly TValue value;
        private readonly TKey key;

        public KeyedValue(TValue value, TKey key)
        {
            this.value = value;
            this.key = key;
        }

        public TKey GetKey()
        {
            return key;
        }

        public TValue GetValue()
        {
            return value;
        }
    }
}
