/*
 * Holds one property's schema data as private state behind pairs of same-named methods. The type
 * names (TypeName, ArrayItemType, ValueType) are stored as text first, and TypeRegistry.Link later
 * resolves them into the TypeSchema, ItemSchema and ValueSchema node links, which stay null until
 * then. Flags, text facets and numeric constraints are copied in by setters and read back by
 * getters. Nothing is validated, so any combination of values is accepted.
 */
namespace Facades;

/// <summary>
/// One property of an object type (or the type of a parameter or response): the type names as
/// registered, the nodes they resolve to, and the schema's flags and constraints. Values are set
/// and read through methods of the same name.
/// </summary>
internal class PropertyDefinition
{
    /// <summary>
    /// The flags start false and the nullable fields start null, so a field whose setter never runs
    /// reads as absent rather than as zero or empty.
    /// </summary>
    private bool _isRequired;
    private bool _isNullable;
    private bool _isExpandable;
    private bool _isDeprecated;
    private bool _isArray;
    private bool _isDictionary;
    private bool _hasArrayOverlay;
    /// <summary>
    /// Held as object so that a default of any JSON type fits; a null here is the same as having no
    /// default.
    /// </summary>
    private object? _defaultValue;
    private object? _exampleValue;
    private string? _description;
    private string? _format;
    private string? _pattern;
    private string? _overlayBaseType;
    private string? _typeName;
    private string? _arrayItemType;
    private string? _valueType;
    private int? _minLength;
    private int? _maxLength;
    private int? _minItems;
    private int? _maxItems;
    private decimal? _minimumValue;
    private decimal? _maximumValue;
    private bool? _exclusiveMinimum;
    private bool? _exclusiveMaximum;

    /// <summary>The node TypeName() resolves to.</summary>
    public SchemaNode? TypeSchema { get; set; }

    /// <summary>The node ArrayItemType() resolves to.</summary>
    public SchemaNode? ItemSchema { get; set; }

    /// <summary>The node ValueType() (the map value type) resolves to.</summary>
    public SchemaNode? ValueSchema { get; set; }

    public List<string>? OverlayItemTypes { get; set; }

    /// <summary>
    /// Each member pairs a one-argument setter with a parameterless getter of the same name, told
    /// apart by overloading: IsRequired(true) writes the flag and IsRequired() reads it.
    /// </summary>
    public void IsRequired(bool value) => _isRequired = value;
    public bool IsRequired() => _isRequired;

    public void IsNullable(bool value) => _isNullable = value;
    public bool IsNullable() => _isNullable;

    public void IsExpandable(bool value) => _isExpandable = value;
    public bool IsExpandable() => _isExpandable;

    public void IsDeprecated(bool value) => _isDeprecated = value;

    public void IsArray(bool value) => _isArray = value;
    public bool IsArray() => _isArray;

    public void IsDictionary(bool value) => _isDictionary = value;
    public bool IsDictionary() => _isDictionary;

    public void HasArrayOverlay(bool value) => _hasArrayOverlay = value;

    public void DefaultValue(object? value) => _defaultValue = value;
    public object? DefaultValue() => _defaultValue;
    /// <summary>
    /// Only null counts as missing, so a default of false, 0 or "" still makes HasDefault true, and
    /// DefaultValue(null) clears it.
    /// </summary>
    public bool HasDefault => _defaultValue != null;

    public void ExampleValue(object? value) => _exampleValue = value;

    public void Description(string? value) => _description = value;
    public string? Description() => _description;

    public void Format(string? value) => _format = value;
    public string? Format() => _format;

    public void Pattern(string? value) => _pattern = value;
    public string? Pattern() => _pattern;

    public void OverlayBaseType(string? value) => _overlayBaseType = value;

    /// <summary>
    /// The name stays plain text, for example "#/components/schemas/Pet", until linking sets
    /// TypeSchema to the node registered under that key.
    /// </summary>
    public void TypeName(string? value) => _typeName = value;
    public string? TypeName() => _typeName;

    public void ArrayItemType(string? value) => _arrayItemType = value;
    public string? ArrayItemType() => _arrayItemType;

    public void ValueType(string? value) => _valueType = value;
    public string? ValueType() => _valueType;

    /// <summary>
    /// Lengths and item counts are int? and numeric bounds are decimal?, so an explicit 0 stays
    /// distinct from an unset bound.
    /// </summary>
    public void MinLength(int? value) => _minLength = value;
    public int? MinLength() => _minLength;
    public void MaxLength(int? value) => _maxLength = value;
    public int? MaxLength() => _maxLength;
    public void MinItems(int? value) => _minItems = value;
    public void MaxItems(int? value) => _maxItems = value;
    public void MinimumValue(decimal? value) => _minimumValue = value;
    public decimal? MinimumValue() => _minimumValue;
    public void MaximumValue(decimal? value) => _maximumValue = value;
    public decimal? MaximumValue() => _maximumValue;
    public void ExclusiveMinimum(bool? value) => _exclusiveMinimum = value;
    public void ExclusiveMaximum(bool? value) => _exclusiveMaximum = value;
}
