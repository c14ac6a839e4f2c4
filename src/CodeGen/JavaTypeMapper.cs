using App.Metadata;
using App.Services;

namespace CodeGen;

/// <summary>
/// Renders .NET types as Java type names, using boxed wrappers so values can be null and can be
/// used as generic arguments.
/// </summary>
internal class JavaTypeMapper : IClassMapper, ITypeMapper
{
    private readonly Dictionary<Type, string> _typeMappings;

    public JavaTypeMapper()
    {
        _typeMappings = new Dictionary<Type, string>
        {
            { typeof(string), "String" },
            { typeof(int), "Integer" },
            { typeof(long), "Long" },
            { typeof(bool), "Boolean" },
            { typeof(double), "Double" },
            { typeof(float), "Float" },
            { typeof(DateTime), "LocalDateTime" },
            { typeof(DateOnly), "LocalDate" },
            { typeof(decimal), "BigDecimal" },
            { typeof(Guid), "UUID" }
        };
    }

    public string MapTypeName(Type type)
    {
        // Nullable value types are unwrapped first, so int? and int both give "Integer".
        if (Nullable.GetUnderlyingType(type) is { } underlying)
        {
            // An unwrapped type outside the five primitives goes back through MapTypeName, so
            // DateTime? gives "LocalDateTime" as DateTime does.
            return MapPrimitiveTypeNonNullable(underlying);
        }

        if (_typeMappings.ContainsKey(type))
        {
            return _typeMappings[type];
        }

        // Any collection interface maps to Java List, and either dictionary form maps to Map;
        // element types are mapped recursively, e.g. List<Dictionary<string,int>> gives
        // "List<Map<String, Integer>>".
        if (type.IsGenericType)
        {
            var genericDef = type.GetGenericTypeDefinition();
            var genericArgs = type.GetGenericArguments();

            if (genericDef == typeof(List<>) || genericDef == typeof(IList<>) || genericDef == typeof(IEnumerable<>) ||
                genericDef == typeof(ICollection<>))
            {
                var elementType = MapPrimitiveType(genericArgs[0]);
                return $"List<{elementType}>";
            }

            if (genericDef == typeof(Dictionary<,>) || genericDef == typeof(IDictionary<,>))
            {
                var keyType = MapPrimitiveType(genericArgs[0]);
                var valueType = MapPrimitiveType(genericArgs[1]);
                return $"Map<{keyType}, {valueType}>";
            }
        }

        // An array gives its mapped element type with "[]", e.g. int[] gives "Integer[]"; other
        // unknown types, including other generics, keep their .NET name.
        if (type.IsArray)
        {
            return MapPrimitiveType(type.GetElementType()!) + "[]";
        }

        return type.Name;
    }

    /// <summary>
    /// Element types for generic arguments; anything not primitive goes back through MapTypeName, so
    /// nesting is handled.
    /// </summary>
    private string MapPrimitiveType(Type type)
    {
        if (type == typeof(int))
        {
            return "Integer";
        }

        if (type == typeof(long))
        {
            return "Long";
        }

        if (type == typeof(bool))
        {
            return "Boolean";
        }

        if (type == typeof(double))
        {
            return "Double";
        }

        if (type == typeof(float))
        {
            return "Float";
        }

        return MapTypeName(type);
    }

    private string MapPrimitiveTypeNonNullable(Type type)
    {
        if (type == typeof(int))
        {
            return "Integer";
        }

        if (type == typeof(long))
        {
            return "Long";
        }

        if (type == typeof(bool))
        {
            return "Boolean";
        }

        if (type == typeof(double))
        {
            return "Double";
        }

        if (type == typeof(float))
        {
            return "Float";
        }

        return MapTypeName(type);
    }

    public string MapVoid()
    {
        return "void";
    }

    public string GetObjectType()
    {
        return "Object";
    }

    public bool IsUnmappedType(Type type)
    {
        return false;
    }

    /// <summary>
    /// The supported set is wider than what MapTypeName renders: object and arrays pass here though
    /// MapTypeName has no explicit mapping for them.
    /// </summary>
    public bool CanMap(Type type)
    {
        if (_typeMappings.ContainsKey(type))
        {
            return true;
        }

        if (type == typeof(object))
        {
            return true;
        }

        if (type.IsGenericType)
        {
            var genericDef = type.GetGenericTypeDefinition();
            if (genericDef == typeof(List<>) || genericDef == typeof(IList<>) || genericDef == typeof(IEnumerable<>) ||
                genericDef == typeof(ICollection<>) || genericDef == typeof(Dictionary<,>) ||
                genericDef == typeof(IDictionary<,>))
            {
                return true;
            }
        }

        if (type.IsArray)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// .NET value types (numbers, bool, dates, Guid) always have a default value.
    /// </summary>
    public bool IsValueType(Type type)
    {
        return type.IsValueType;
    }

    public bool IsNumericType(Type type)
    {
        return type == typeof(int) || type == typeof(long) || type == typeof(double) || type == typeof(float);
    }

    public bool IsDateTimeType(Type type)
    {
        return type == typeof(DateTime);
    }

    /// <summary>
    /// Lists are written as a suffix, e.g. "String[]", while MapTypeName itself produces
    /// "List&lt;String&gt;".
    /// </summary>
    public (string Prefix, string Suffix) GetCollectionDelimiters()
    {
        return ("", "[]");
    }

    public (string Prefix, string Suffix) GetMapDelimiters()
    {
        return ("Map<", ">");
    }

    public string GetMapSeparator()
    {
        return ", ";
    }

    public (string Prefix, string Suffix) GetGenericDelimiters()
    {
        return ("<", ">");
    }
}
