using App.Setup;
using App.Descriptors;
using App.Metadata;
using Builders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SchemaGeneration;


/// <summary>
/// OperationSignatureBuilder - builds the argument list of an operation's method
/// </summary>
internal class OperationSignatureBuilder : IResponseModelConverter
{
    private readonly INamingService _namingService;

    public OperationSignatureBuilder(INamingService namingService)
    {
        _namingService = namingService ?? throw new ArgumentNullException(nameof(namingService));
    }

    public (string args, Action<ITemplateParameters>? body, SignatureContext context) BuildOperation(ApiOperation operation, ClientOptionsBase options)
    {
        if (operation == null) throw new ArgumentNullException(nameof(operation));
        if (options == null) throw new ArgumentNullException(nameof(options));

        var context = new SignatureContext();
        var parameters = new List<string>();
        var templateTypes = new List<ParameterTemplateType>();

        // No parameters - return empty args
        if (operation.GetParameters() == null || !operation.GetParameters().Any())
        {
            // An operation with no parameters produces empty args, no body action and no template
            // types.
            context.Arguments = string.Empty;
            return (string.Empty, null, context);
        }

        var allParams = operation.GetParameters().ToList();

        // Check if we should pack parameters into options
        if ((options.GetOptionsObjectThreshold() > 0 && allParams.Count >= options.GetOptionsObjectThreshold()))
        {
            // Pack all parameters into options
            var optionsClassName = BuildOptionsType(operation.GetOperationId(), allParams, templateTypes);
            var hasRequired = allParams.Any(p => p.IsRequired());
            // The options argument is optional only when every parameter inside it is optional, so
            // a single required parameter makes the whole object required.
            var optionsArg = hasRequired ? "" : "?";
            parameters.Add($"options{optionsArg}: {optionsClassName}");
            
            if (hasRequired)
            {
                // Packed arguments count as one argument: one required when any parameter is
                // required, otherwise one optional.
                context.RequiredCount = 1;
                context.OptionalCount = 0;
            }
            else
            {
                context.RequiredCount = 0;
                context.OptionalCount = 1;
            }
            context.IsPacked = true;
            context.OptionsTypeName = optionsClassName; // Store the type name for use in template
            context.PackedParameters = allParams;
        }
        else
        {
            // Separate required and optional parameters
            var requiredParams = allParams.Where(p => p.IsRequired()).ToList();
            var optionalParams = allParams.Where(p => !p.IsRequired()).ToList();

            // Generate inline parameters for required ones first
            foreach (var param in requiredParams)
            {
                ParameterNameNormalizer.EnsureNormalized(param, _namingService);
                var paramStr = BuildParameterArgument(param, false, templateTypes);
                parameters.Add(paramStr);
                context.RequiredCount = context.RequiredCount + 1;
            }
            
            // Generate optional parameters (they come after required ones)
            foreach (var param in optionalParams)
            {
                ParameterNameNormalizer.EnsureNormalized(param, _namingService);
                var paramStr = BuildParameterArgument(param, true, templateTypes);
                parameters.Add(paramStr);
                context.OptionalCount = context.OptionalCount + 1;
            }
        }

        // Any parameter whose type text holds " | " sets this flag, whether the parameters were
        // packed or inline.
        context.HasUnionType = operation.GetParameters().Any(p => p.GetSchemaType() != null && p.GetSchemaType()!.GetDescriptor().GetTypeName().Contains(" | "));
        context.Arguments = string.Join(", ", parameters);
        context.TemplateTypes = templateTypes;

        // If parameters are complex types, add a body action to auto-import them
        var autoImportAction = default(Action<ITemplateParameters>?);
        // The body action is built only when some parameter type needed a separate definition, so
        // simple signatures get a null action.
        if (templateTypes.Any())
        {
            // The lambda reads templateTypes when it runs, not when it is created. Entries are
            // checked in the order binding, value, CLR type, and an entry with all three null writes nothing.
            autoImportAction = writer =>
            {
                foreach (var templateType in templateTypes)
                {
                    if (templateType.GetBinding() != null)
                    {
                        writer.AddMissingTemplateType(templateType.Name, templateType.GetBinding()!);
                    }
                    else if (templateType.GetValue() != null)
                    {
                        writer.AddMissingTemplateType(templateType.Name, templateType.GetValue()!);
                    }
                    else if (templateType.GetClrType() != null)
                    {
                        writer.AddMissingTemplateType(templateType.Name, templateType.GetClrType()!);
                    }
                }
            };
        }

        return (context.Arguments, autoImportAction, context);
    }

    /// <summary>
    /// Generate the inline options type for packed parameters
    /// </summary>
    private string BuildOptionsType(string methodName, List<OperationParameter> parameters, 
        List<ParameterTemplateType> templateTypes)
    {
        // Generate ParameterTemplateType entries with inline type definitions
        var propertyLines = new List<string>();
        foreach (var param in parameters)
        {
            ParameterNameNormalizer.EnsureNormalized(param, _namingService);
            var paramName = param.VariableName;
            var paramType = GetParameterType(param, templateTypes);
            var optionalMarker = param.IsRequired() ? "" : "?";
            propertyLines.Add($"  {paramName}{optionalMarker}: {paramType};");
        }

        // Property lines are joined on one line, so a required id and an optional limit give "{
        // id: number; limit?: number; }".
        return "{ " + string.Join(" ", propertyLines.Select(l => l.Trim())) + " }";
    }

    /// <summary>
    /// Generate parameter string for method arguments
    /// </summary>
    private string BuildParameterArgument(OperationParameter param, bool isOptional, List<ParameterTemplateType> templateTypes)
    {
        // The converted name is used when present and the raw name otherwise, which keeps the
        // argument usable if normalization left it empty.
        var name = !string.IsNullOrEmpty(param.ConvertedName) ? param.ConvertedName : param.Name;
        var optionalMarker = isOptional ? "?" : "";

        var type = GetParameterType(param, templateTypes);

        return $"{name}{optionalMarker}: {type}";
    }

    /// <summary>
    /// Get TypeScript type from parameter using template types
    /// </summary>
    private string GetParameterType(OperationParameter param, List<ParameterTemplateType> templateTypes)
    {
        // Every parameter must already have a type, so a missing type fails the whole operation
        // and does not fall back to a default.
        if (param.GetSchemaType() == null)
        {
            throw new InvalidOperationException($"Parameter '{param.Name}' has no ParameterType. Converters must create ITemplateType for all parameters.");
        }

        var paramName = !string.IsNullOrEmpty(param.ConvertedName) ? param.ConvertedName : param.Name;
        var templateTypeRef = param.GetSchemaType()!.GetDescriptor(); // Get underlying template type
        var tsType = templateTypeRef.GetTypeName(); // Get TypeScript string

        // Check if it's a complex type (has $ references)
        if (!tsType.Contains("$"))
        {
            return tsType; // Simple type, no separate definition needed
        }

        // Complex type - create separate ParameterTemplateType entry
        var templateTypeName = $"$param{paramName}Type";

        // A complex parameter adds one entry per call, so building it twice appends a second entry
        // with the same name.
        templateTypes.Add(new ParameterTemplateType(
            templateTypeName,
            param.GetSchemaType() // Use the ITemplateTypeAccessor directly!
        ));

        return templateTypeName; // Return reference
    }
}
