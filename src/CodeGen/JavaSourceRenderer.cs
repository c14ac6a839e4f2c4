/*
 * Writes pieces of Java source text from class, property, enum and type models: class headers,
 * extends and implements clauses, fields, type references with bounds, and enum bodies that may
 * carry numeric values. Each method returns a string and keeps nothing between calls. OpenBlock
 * and CloseBlock supply the class braces that the header and member methods leave out, while
 * RenderEnum writes its own braces. Member and constant names go through the injected
 * INameConverter.
 */
using System.Text;
using App.Metadata;
using App.Services;
using Facades;
using SchemaGeneration;

namespace CodeGen;

internal class JavaSourceRenderer : ICodeRenderer, IAnnotationRenderer {
    private readonly IClassMapper _typeMapper;
    private readonly ICommentFormatter _commentRenderer;
    private readonly INameConverter _namingConvention;
    private readonly IFormatting _formatting;
    private readonly IPackageConfig? _packageConfig;

    public JavaSourceRenderer(IClassMapper typeMapper, ICommentFormatter commentRenderer, INameConverter namingConvention,
        IFormatting formatting, IPackageConfig? packageConfig = null)
    {
        // Every dependency except the package config throws ArgumentNullException when null.
        _typeMapper = typeMapper ?? throw new ArgumentNullException(nameof(typeMapper));
        _commentRenderer = commentRenderer ?? throw new ArgumentNullException(nameof(commentRenderer));
        _namingConvention = namingConvention ?? throw new ArgumentNullException(nameof(namingConvention));
        _formatting = formatting ?? throw new ArgumentNullException(nameof(formatting));
        _packageConfig = packageConfig;
    }

    public string RenderClassHeader(IClassModel typeDeclaration)
    {
        var sb = new StringBuilder();
        sb.Append("public ");

        // The checks run in this order, so a model flagged as both interface and abstract is
        // written as an interface. For example, Name "Page" with GenericTypeDeclarations "<T>"
        // gives "public class Page<T>" with no brace.
        if (typeDeclaration.IsInterface)
        {
            sb.Append("interface");
        }
        else if (typeDeclaration.IsAbstract)
        {
            sb.Append("abstract class");
        }
        else if (typeDeclaration.IsEnum)
        {
            sb.Append("enum");
        }
        else
        {
            sb.Append("class");
        }

        // The header names the declared type; a base type is written by RenderInterfaces.
        var className = typeDeclaration.Name;
        if (!string.IsNullOrEmpty(typeDeclaration.GenericTypeDeclarations))
        {
            className += typeDeclaration.GenericTypeDeclarations;
        }

        sb.Append($" {className}");

        return sb.ToString();
    }

    public string RenderInterfaces(IInterfaceModel inheritance)
    {
        var parts = new List<string>();

        // A class or interface extends its base type.
        if (!string.IsNullOrEmpty(inheritance.BaseType))
        {
            parts.Add($"extends {inheritance.BaseType}");
        }

        if (inheritance.InterfaceTypes != null && inheritance.InterfaceTypes.Any())
        {
            // The keyword follows IsInterface: an interface model extends its parent interfaces,
            // anything else implements them.
            var keyword = inheritance.IsInterface ? "extends" : "implements";
            parts.Add($"{keyword} {string.Join(", ", inheritance.InterfaceTypes)}");
        }

        // The parts are joined with spaces after a leading one. For example, a class with base
        // Animal and interfaces Serializable and Comparable gives " extends Animal implements
        // Serializable, Comparable". With neither, the result is empty and the header stays as it
        // is.
        return parts.Any() ? " " + string.Join(" ", parts) : string.Empty;
    }

    public string RenderProperty(PropertyModel prop)
    {
        var sb = new StringBuilder();

        // Each custom attribute string goes on its own line above the member, exactly as given.
        if (prop.CustomAttributes != null && prop.CustomAttributes.Any())
        {
            foreach (var attribute in prop.CustomAttributes)
            {
                sb.AppendLine(attribute);
            }
        }

        // A constructor-flagged property gets no modifier and ends in "();", so it reads like a
        // method declaration, for example "Pet pet();". Any other property gives "public Type
        // name;", with the name taken from ToCamelCase(prop.Id).
        if (!prop.IsConstructor)
        {
            sb.Append("public ");
        }

        sb.Append(prop.Type);

        sb.Append(" ");

        var propertyName = _namingConvention.ToCamelCase(prop.Id);

        sb.Append(propertyName);

        if (prop.IsConstructor)
        {
            sb.Append("();");
        }
        else
        {
            sb.Append(";");
        }

        return sb.ToString();
    }

    /// <summary>
    /// A List or Map member starts empty; a member of any other type gets no initializer.
    /// </summary>
    public InitializerKind GetInitializer(string typeName)
    {
        // The prefix checks are ordinal and case-sensitive, so an array type such as "String[]"
        // gets None.
        if (typeName.StartsWith("List<", StringComparison.Ordinal))
        {
            return InitializerKind.EmptyList;
        }

        if (typeName.StartsWith("Map<", StringComparison.Ordinal))
        {
            return InitializerKind.EmptyMap;
        }

        return InitializerKind.None;
    }

    /// <summary>
    /// Member annotations come only from the builder state of a ModelType, which no generation
    /// makes; an Annotation carries nothing to write.
    /// </summary>
    public string Render(Annotation annotation, bool inline, bool qualified)
    {
        throw new NotSupportedException("Member annotations of model types are not written.");
    }

    public string RenderTypeReference(ITypeReference type)
    {
        // A null reference gives an empty string, and a type with no arguments gives its bare
        // name.
        if (type == null || type.GenericArguments == null || type.GenericArguments.Count == 0)
        {
            return type?.TypeName ?? string.Empty;
        }

        // The arguments keep their order, so TypeName "Box" with arguments T and U gives "Box<T,
        // U>".
        var genericArgs = type.GenericArguments.Select(RenderTypeArgument);
        var genericArgsStr = string.Join(", ", genericArgs);

        return $"{type.TypeName}<{genericArgsStr}>";
    }

    private static string RenderTypeArgument(ITypeArgument argument)
    {
        // Bounds are joined with " & " as Java requires, so T bounded by Comparable and
        // Serializable gives "T extends Comparable & Serializable".
        if (argument.HasConstraints)
        {
            var constraints = string.Join(" & ", argument.Constraints.Select(constraint => constraint.TypeName));
            return $"{argument.Name} extends {constraints}";
        }

        return argument.Name;
    }

    public string RenderIdentifier(IParameterModel propertyType)
    {
        return _namingConvention.ToConstantName(propertyType.DotNetType);
    }

    public string RenderEnum(IEnumModel enumDeclaration)
    {
        var sb = new StringBuilder();

        // The string starts with " {" so the body opens on the header's line.
        sb.AppendLine(" {");

        // Check if all values are integers
        bool isIntEnum = enumDeclaration.Values.Count > 0 &&
                        enumDeclaration.Values.All(v => v.IntegerValue != null && long.TryParse(v.IntegerValue.ToString(), out _));
        // The enum is numeric only when it has values and every value has an IntegerValue that
        // parses as long, so an empty enum is written as plain names. If any value falls outside
        // int range, for example 3000000000, every constant gets an L suffix and the field becomes
        // long.
        bool hasLongValues = isIntEnum && enumDeclaration.Values.Any(v =>
            long.TryParse(v.IntegerValue?.ToString(), out long val) && (val > int.MaxValue || val < int.MinValue));

        var usedNames = new HashSet<string>(StringComparer.Ordinal);

        for (int i = 0; i < enumDeclaration.Values.Count; i++)
        {
            var value = enumDeclaration.Values[i];
            // A value that is not an identifier is made one first, e.g. "in-stock" gives IN_STOCK.
            var processedName = _namingConvention.ToConstantName(StringHelper.Sanitize(value.Name, "_"));
            var originalName = processedName;
            var suffix = 2;

            // A repeated name gets a counter starting at 2. For example, two values that both
            // become ACTIVE give ACTIVE and ACTIVE_2, and if ACTIVE_2 is already taken the counter
            // moves on to ACTIVE_3.
            while (!usedNames.Add(processedName))
            {
                processedName = $"{originalName}_{suffix++}";
            }

            sb.Append("    ");

            // Jackson reads and writes a constant by its name, so a constant named otherwise than
            // its value keeps the value, e.g. @JsonProperty("available") AVAILABLE.
            if (!isIntEnum && processedName != value.Name)
            {
                // Backslashes are escaped before quotes so that the backslashes added for quotes
                // are not doubled.
                sb.Append($"@JsonProperty(\"{value.Name.Replace("\\", "\\\\").Replace("\"", "\\\"")}\") ");
            }

            if (isIntEnum && value.IntegerValue != null)
            {
                string fieldValue = hasLongValues ?
                    $"{value.IntegerValue}L" :
                    value.IntegerValue.ToString()!;
                sb.Append($"{processedName}({fieldValue})");
            }
            else
            {
                sb.Append(processedName);
            }

            // The last constant of a numeric enum ends with ";" because Java requires it before
            // the field and constructor written below. The last constant of a plain enum just ends
            // the line, and every other constant takes a comma.
            if (value.IsLast && isIntEnum)
            {
                sb.AppendLine(";");
            }
            else if (!value.IsLast)
            {
                sb.AppendLine(",");
            }
            else
            {
                sb.AppendLine();
            }
        }

        // Generate value field, constructor, and getter for int enums
        if (isIntEnum)
        {
            var enumName = enumDeclaration.EnumType.Name;
            if (!string.IsNullOrEmpty(enumDeclaration.GenericArgs))
            {
                enumName += enumDeclaration.GenericArgs;
            }

            var valueType = hasLongValues ? "long" : "int";

            sb.AppendLine();
            sb.AppendLine($"    private final {valueType} value;");
            sb.AppendLine();
            // The constructor must carry the enum's own name, without generic arguments, or the
            // Java will not compile.
            sb.AppendLine($"    {enumDeclaration.EnumType.Name}({valueType} value) {{");
            sb.AppendLine("        this.value = value;");
            sb.AppendLine("    }");
            sb.AppendLine();
            sb.AppendLine($"    public {valueType} getValue() {{");
            sb.AppendLine("        return value;");
            sb.AppendLine("    }");
        }

        sb.AppendLine("}");
        return sb.ToString();
    }

    /// <summary>
    /// The leading space lets the brace follow the header on the same line.
    /// </summary>
    public string OpenBlock()
    {
        return " {";
    }

    public string CloseBlock()
    {
        return "}";
    }

    public string RenderEmptyBody()
    {
        return string.Empty;
    }

    /// <summary>
    /// The remaining members return empty results or pass their input through unchanged. As a
    /// result, this renderer adds no class annotations, imports or file headers of its own and
    /// keeps type names as they are given.
    /// </summary>
    public string[] GetClassAnnotations(IClassModel typeDeclaration)
    {
        return Array.Empty<string>();
    }

    public bool RequiresImport(Type type)
    {
        return false;
    }

    public string[] GetFileImports()
    {
        return Array.Empty<string>();
    }

    public string[] GetFileHeaders()
    {
        return Array.Empty<string>();
    }

    public string DecorateName(string defaultType, Type type, List<Type> allTypes)
    {
        return defaultType;
    }

    public IEnumerable<string> FormatLines(IEnumerable<string> imports)
    {
        return imports;
    }

    public void Reset()
    {
    }
}
