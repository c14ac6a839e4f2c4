using System;
using App.Descriptors;
using App.Setup;
using JetBrains.Annotations;

namespace SchemaGeneration;

[UsedImplicitly]
internal class ReturnTypeGenerator : IReturnTypeGenerator
{
    /// <summary>
    /// Generates the return type for the method.
    /// </summary>
    /// <param name="operation">The operation.</param>
    /// <returns>The return type for the method.</returns>
    [UsedImplicitly]
    public string GetReturnType(object operation)
    {
        // Anything that is not an ApiOperation, null included, is treated as having no result and
        // yields "void".
        var op = operation as ApiOperation;
        if (op == null)
        {
            return "void";
        }
        if (IsVoidReturnType(op.GetReturnType()))
        {
            return "void";
        }

        // Return the $returnType placeholder for further processing
        // The actual type should be resolved from the operation
        return "$returnType";
    }

    [UsedImplicitly]
    private static bool IsVoidReturnType(ConversionResult? returnType)
    {
        if (returnType == null)
        {
            return true;
        }

        if (returnType.Value != null)
        {
            // When a schema type exists it alone decides: the result is void only if its type name
            // contains "$voidType", and the checks below are skipped.
            return (returnType.Value.GetDescriptor()?.GetTypeName() ?? "").Contains("$voidType");
        }
        if (returnType.DefaultType?.Equals("void", StringComparison.OrdinalIgnoreCase) == true)
        {
            return true;
        }

        // Check if the return type is not specified (all properties are null or empty)
        if (returnType.Binding == null && returnType.ClrType == null && string.IsNullOrEmpty(returnType.DefaultType))
        {
            return true;
        }
        return false;
    }
}
