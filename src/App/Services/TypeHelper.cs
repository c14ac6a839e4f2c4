using System.Collections;

namespace App.Services;

/// <summary>
/// Kinds of CLR types that are named in a form of their own.
/// </summary>
internal static class TypeHelper
{
    /// <summary>
    /// A generic enumerable of one element type, such as List&lt;T&gt; or IEnumerable&lt;T&gt;;
    /// strings, arrays and dictionaries are not.
    /// </summary>
    public static bool IsCollection(Type type)
    {
        return type.IsGenericType && type.GetGenericArguments().Length == 1 && typeof(IEnumerable).IsAssignableFrom(type);
    }

    /// <summary>
    /// Nullable&lt;T&gt; of a value type.
    /// </summary>
    public static bool IsNullable(Type type)
    {
        return Nullable.GetUnderlyingType(type) != null;
    }
}
