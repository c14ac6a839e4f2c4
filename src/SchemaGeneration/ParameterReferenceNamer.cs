/*
 * Builds "$param" + name + "Type" placeholders for parameters whose schema type name contains a
 * '$', and stores them on the parameters. It also registers the types behind them, and behind the
 * return value and request body, with a template writer. ApplyParameterNames only sets the
 * references; RegisterOperationReferences sets them again and registers the types. Parameter names
 * pass through the naming service before a reference is built.
 */
using System;
using System.Linq;
using App.Bindings;
using App.Descriptors;
using App.Metadata;
using App.Setup;
using Builders;
using JetBrains.Annotations;

namespace SchemaGeneration;

/// <summary>
/// Assigns template references to operation parameters and registers the
/// schema types behind them for template substitution (e.g., $paramIdType).
/// </summary>
[UsedImplicitly]
internal class ParameterReferenceNamer : ITemplateReferenceService
{
    private readonly INamingService m_namingService;

    [JetBrains.Annotations.UsedImplicitly]
    public ParameterReferenceNamer(INamingService namingService)
    {
        m_namingService = namingService ?? throw new ArgumentNullException(nameof(namingService));
    }

    /// <summary>
    /// Each reference is set before RegisterParameterType runs, since that method reads it back and
    /// skips parameters without one.
    /// </summary>
    public void RegisterOperationReferences(ApiOperation operation, ITemplateParameters writer)
    {
        // Register parameter types
        foreach (OperationParameter parameter in operation.GetParameters())
        {
            parameter.SetTemplateReference(GetParameterReference(parameter));
            RegisterParameterType(parameter, writer);
        }

        // Register return type
        RegisterReturnType(operation.GetReturnType(), writer);

        // Register request body type
        RegisterRequestBody(operation.RequestBody, writer);
    }

    public void ApplyParameterNames(ApiOperation operation)
    {
        foreach (OperationParameter parameter in operation.GetParameters())
        {
            parameter.SetTemplateReference(GetParameterReference(parameter));
        }
    }

    /// <summary>
    /// Returns null for a parameter without a schema type, without a descriptor, or whose type name
    /// has no '$'. Otherwise a parameter named petId gives $paramPetIdType.
    /// </summary>
    public string? GetParameterReference(OperationParameter parameter)
    {
        if (parameter.GetSchemaType() == null)
        {
            return null;
        }

        TypeDescriptor? descriptor = parameter.GetSchemaType()!.GetDescriptor();
        if (descriptor == null)
        {
            return null;
        }

        string typeName = descriptor.GetTypeName();
        if (string.IsNullOrEmpty(typeName) || !typeName.Contains("$"))
        {
            return null;
        }

        // Ensure naming conventions are applied to the parameter
        ParameterNameNormalizer.EnsureNormalized(parameter, m_namingService);

        // OriginalName wins over Name, read after normalization; only the first character is
        // uppercased.
        string? parameterName = Capitalize(parameter.OriginalName ?? parameter.Name);
        return "$param" + parameterName + "Type";
    }

    /// <summary>
    /// Yields $returnType when Value, Binding or ClrType is set, and null otherwise, including for
    /// a result with only union members.
    /// </summary>
    public string? GetReturnReference(ConversionResult returnType)
    {
        if (returnType.Value != null || returnType.Binding != null || returnType.ClrType != null)
        {
            return "$returnType";
        }

        return null;
    }

    private void RegisterParameterType(OperationParameter parameter, ITemplateParameters writer)
    {
        if (string.IsNullOrEmpty(parameter.GetTemplateReference()) || parameter.GetSchemaType() == null)
        {
            return;
        }

        writer.AddMissingTemplateType(parameter.GetTemplateReference(), parameter.GetSchemaType());
    }

    /// <summary>
    /// Registers only the first kind present, in the order Value, union members, Binding, ClrType.
    /// Each union member is registered as $returnUnion0, $returnUnion1 and so on, from its
    /// converted, .NET or member type, whichever is set first.
    /// </summary>
    private void RegisterReturnType(ConversionResult returnType, ITemplateParameters writer)
    {
        if (returnType.Value != null)
        {
            writer.AddMissingTemplateType("$returnType", returnType.Value);
            return;
        }

        if (returnType.UnionMembers != null && returnType.UnionMembers.Any())
        {
            int index = 0;
            foreach (UnionMember member in returnType.UnionMembers)
            {
                string reference = $"$returnUnion{index}";
                if (member.ConvertedType != null)
                {
                    writer.AddMissingTemplateType(reference, member.ConvertedType);
                }
                else if (member.DotNetType != null)
                {
                    writer.AddMissingTemplateType(reference, member.DotNetType);
                }
                else if (member.MemberType != null)
                {
                    writer.AddMissingTemplateType(reference, member.MemberType);
                }
                // Increments even when a member has no type, so each number stays tied to the
                // member's position.
                index++;
            }
            return;
        }

        if (returnType.Binding != null)
        {
            writer.AddMissingTemplateType("$returnType", returnType.Binding);
            return;
        }

        if (returnType.ClrType != null)
        {
            writer.AddMissingTemplateType("$returnType", returnType.ClrType);
        }
    }

    /// <summary>
    /// No body, or a body without a schema type, registers nothing.
    /// </summary>
    private void RegisterRequestBody([CanBeNull] RequestBody? requestBody, ITemplateParameters writer)
    {
        if (requestBody?.GetSchemaType() == null)
        {
            return;
        }

        writer.AddMissingTemplateType("$requestBodyType", requestBody.GetSchemaType());
    }

    private static string? Capitalize(string? value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        return char.ToUpperInvariant(value![0]) + value.Substring(1);
    }
}
