/*
 * Collects the Java import lines that generated code needs, either from .NET types or from a Java
 * type string. The type overload maps each recognised type to one import and ignores any type it
 * does not know. The string overload returns an empty list for empty input and otherwise hands the
 * string to the facade resolver.
 */
using App.Metadata;

namespace CodeGen;

internal class ImportResolver : ITypeImportResolver {
    public List<string> GetImports(IEnumerable<Type> types) {
        // A set means a type seen twice, or two types such as int[] and List<int> that need the
        // same import, add only one line, though the result has no defined order.
        HashSet<string> importSet = new HashSet<string>();

        foreach (var type in types)
        {
            if (type == typeof(DateTime) || type == typeof(DateTime?))
            {
                importSet.Add("import java.time.LocalDateTime;");
            }
            else if (type == typeof(DateOnly) || type == typeof(DateOnly?))
            {
                importSet.Add("import java.time.LocalDate;");
            }
            else if (type == typeof(Guid) || type == typeof(Guid?))
            {
                importSet.Add("import java.util.UUID;");
            }
            else if (type == typeof(decimal) || type == typeof(decimal?))
            {
                importSet.Add("import java.math.BigDecimal;");
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                importSet.Add("import java.util.List;");
            }
            else if (type.IsArray)
            {
                importSet.Add("import java.util.List;");
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                importSet.Add("import java.util.Map;");
            }
        }

        return importSet.ToList();
    }

    public List<string> GetImports(string javaType)
    {
        if (string.IsNullOrEmpty(javaType))
        {
            return new List<string>();
        }

        // The namespace is spelled out because this class has the same name as the facade
        // resolver.
        return Facades.ImportResolver.FindRequiredImports(javaType);
    }
}
