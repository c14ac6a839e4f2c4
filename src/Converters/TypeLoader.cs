namespace Converters
{
    /// <summary>
    /// Loads a type by name: an OpenAPI primitive name gives its CLR type, any other name is a
    /// Java type name and is returned as it is.
    /// </summary>
    internal class TypeLoader
    {
        private readonly TypeResolver _typeResolver;

        public TypeLoader(TypeResolver typeResolver)
        {
            _typeResolver = typeResolver;
        }

        /// <summary>
        /// A Type, or the name as a string.
        /// </summary>
        public object Load(string typeName)
        {
            var type = _typeResolver.Resolve(typeName, null);
            return type != typeof(object) || typeName == "object" ? type : typeName;
        }
    }
}
