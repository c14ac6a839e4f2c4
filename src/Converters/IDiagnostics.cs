namespace Converters
{
    /// <summary>
    /// The naming rules of the model classes.
    /// </summary>
    internal interface IDiagnostics
    {
        /// <summary>
        /// The class name of a schema, e.g. "pet_status" gives "PetStatus".
        /// </summary>
        string ToTypeName(string name);

        string ToPascalCase(string name);

        string ToKebabCase(string name);

        string ToSnakeCase(string name);
    }
}
