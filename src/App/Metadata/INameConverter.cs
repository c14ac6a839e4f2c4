namespace App.Metadata;

/// <summary>
/// Java naming rules for generated identifiers.
/// </summary>
internal interface INameConverter
{
    /// <summary>
    /// A member or parameter name in camelCase.
    /// </summary>
    string ToCamelCase(string name);

    /// <summary>
    /// A constant name in SCREAMING_SNAKE_CASE that is a valid Java identifier.
    /// </summary>
    string ToConstantName(string name);

    /// <summary>
    /// A type or property name with each run of capitals made one word, e.g. "URLValue" gives
    /// "UrlValue".
    /// </summary>
    string ToPascalCase(string name);
}
