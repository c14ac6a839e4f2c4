/*
 * Writes Java Spring RestClient client classes into the given document, one class for each group
 * of API operations. GenerateClientGroups groups operations by the client name derived from each
 * operation's tag, and calls GenerateClient for each group. GenerateClient keeps the options in
 * m_options and adds a class whose imports, fields and constructor depend on those options. It
 * then gives colliding methods unique names and renders each operation while registering its
 * template types. RenderOperation reads m_options, so it uses the options from the latest
 * GenerateClient call, or defaults if GenerateClient has not run yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using App.Descriptors;
using App.Metadata;
using App.Setup;
using Builders;
using CodeGen;
using Facades;
using JetBrains.Annotations;

namespace SchemaGeneration;

/// <summary>
/// A service for writing Spring services.
/// </summary>
[UsedImplicitly]
internal class ClientClassGenerator : IClientGenerator
{
    private readonly ISignatureGenerator m_signatureGenerator;
    private readonly IHttpCallGenerator m_httpCallGenerator;
    private readonly IReturnTypeGenerator m_returnTypeGenerator;
    private readonly ITemplateReferenceService m_templateReferenceService;
    /// <summary>
    /// Set by each GenerateClient call and kept afterwards; null until the first call.
    /// </summary>
    private ClientGeneratorOptions? m_options;

    [JetBrains.Annotations.UsedImplicitly]
    public ClientClassGenerator(
        ISignatureGenerator signatureGenerator,
        IHttpCallGenerator httpCallGenerator,
        IReturnTypeGenerator returnTypeGenerator,
        ITemplateReferenceService templateReferenceService)
    {
        // Every dependency is required; a null argument throws ArgumentNullException naming that
        // parameter.
        m_signatureGenerator = signatureGenerator ?? throw new System.ArgumentNullException(nameof(signatureGenerator));
        m_httpCallGenerator = httpCallGenerator ?? throw new System.ArgumentNullException(nameof(httpCallGenerator));
        m_returnTypeGenerator = returnTypeGenerator ?? throw new System.ArgumentNullException(nameof(returnTypeGenerator));
        m_templateReferenceService = templateReferenceService ?? throw new System.ArgumentNullException(nameof(templateReferenceService));
    }

    public ITemplateReferenceService TemplateReferenceService => m_templateReferenceService;

    public IReturnTypeGenerator ReturnTypeGenerator => m_returnTypeGenerator;

    public void GenerateClientGroups(ApiDocument document, IEnumerable<ApiOperation> operations, ClientGeneratorOptions options, IGenerationContext context)
    {
        // Grouping is by the generated client name, not the raw tag, so tags that map to one name
        // share a class. Untagged operations count as tagged "Default".
        foreach (IGrouping<string, ApiOperation> group in operations.GroupBy(o => GetClientName(o.GetTag() ?? "Default")).ToList())
        {
            List<ApiOperation> groupOperations = group.ToList();
            // The first operation's tag names the group; GenerateClient derives the class name
            // from it again, which gives back the grouping key.
            string service = groupOperations[0].GetTag() ?? "Default";
            GenerateClient(document, service, groupOperations, options, context);
        }
    }

    public void GenerateClient(ApiDocument document, string serviceName, IEnumerable<ApiOperation> operations, ClientGeneratorOptions options, IGenerationContext context)
    {
        // Stored before the class body is built because RenderOperation reads these options
        // instead of taking them as a parameter.
        m_options = options;
        string className = GetClientName(serviceName);
        // Materialized because the operations are enumerated several times: for the Optional
        // import check, for name assignment and for rendering.
        List<ApiOperation> operationList = operations.ToList();
        document.AddClass(className, file => file.WithBody(fileScope =>
        {
            fileScope.AddLine("import org.springframework.stereotype.Component;");
            fileScope.AddLine("import org.springframework.web.client.RestClient;");
            fileScope.AddLine("import org.springframework.http.MediaType;");
            fileScope.AddLine("import org.springframework.core.ParameterizedTypeReference;");

            if (options.GetRetryPolicy()?.IsEnabled() ?? false)
            {
                fileScope.AddLine("import org.springframework.web.client.HttpStatusCodeException;");
            }
            if (options.GetTimeouts()?.IsEnabled() ?? false)
            {
                fileScope.AddLine("import org.springframework.http.client.SimpleClientHttpRequestFactory;");
                fileScope.AddLine("import java.time.Duration;");
            }
            // Optional query parameters are passed through Optional.ofNullable.
            if (operationList.Any(o => o.GetParameters().Any(p => p.GetLocation() == ParameterLocation.Query && !p.IsRequired())))
            {
                fileScope.AddLine("import java.util.Optional;");
            }

            // The @Component annotation depends on GetEnableComponentAnnotation, not on any
            // authentication or timeout setting.
            if (options.GetEnableComponentAnnotation())
            {
                fileScope.Annotation("@Component");
            }

            // Always declared; GenerateConstructor assigns it in both of its branches, as a Java
            // final field must be assigned.
            fileScope.AddDataMember("private final RestClient restClient;");

            // The token, username and password fields exist only under the same non-empty checks
            // that GenerateConstructor uses to assign them.
            if (!string.IsNullOrEmpty(options.GetBearerToken()))
            {
                fileScope.AddDataMember("private final String authToken;");
            }

            if (!string.IsNullOrEmpty(options.GetBasicAuth()))
            {
                fileScope.AddDataMember("private final String username;");
                fileScope.AddDataMember("private final String password;");
            }

            if (options.ExtraHeaders != null)
            {
                foreach (KeyValuePair<string, string> header in options.ExtraHeaders)
                {
                    // The same ToHeaderVariableName mapping is used in GenerateConstructor, so each
                    // declared header field matches its assignment.
                    string fieldName = RestClientCodeGenerator.ToHeaderVariableName(header.Key);
                    fileScope.AddDataMember($"private final String {fieldName};");
                }
            }

            fileScope.AddDataMember("");

            string constructor = GenerateConstructor(options);
            fileScope.AddDataMember(constructor);

            // Runs before the rendering loop, so any JavaMethodName entries it writes into the
            // operations' extensions already exist when each method is rendered.
            AssignUniqueMethodNames(operationList, options);

            foreach (ApiOperation operation in operationList)
            {
                m_templateReferenceService.ApplyParameterNames(operation);

                var method = RenderOperation(operation);

                fileScope.AddLine(method, writer => WriteOperationTemplate(operation, writer));
            }
        }));
    }

    /// <summary>
    /// Builds the constructor text: the RestClient comes from the injected builder and base URL,
    /// and each optional field is read from an environment variable named in the options.
    /// </summary>
    private string GenerateConstructor(ClientGeneratorOptions options)
    {
        var constructor = new StringBuilder();

        // "$EvteNia.Class.TypeName" is a template placeholder that is later replaced by the class
        // name.
        constructor.Append("    public $EvteNia.Class.TypeName(RestClient.Builder restClientBuilder,");

        // Add base URL parameter with a property placeholder
        var baseUrlArg = $"${{{options.BaseUrl ?? "api.base-url"}}}";
        // The base URL comes from a Spring property placeholder: with BaseUrl unset, baseUrlArg is
        // ${api.base-url}. The \n puts this second parameter on its own line.
        constructor.AppendLine($"\n                       @org.springframework.beans.factory.annotation.Value(\"{baseUrlArg}\") String baseUrl) {{");

        // Set the rest client with base URL
        if (options.GetTimeouts()?.IsEnabled() ?? false)
        {
            constructor.AppendLine($"        SimpleClientHttpRequestFactory requestFactory = new SimpleClientHttpRequestFactory();");
            // A specific timeout wins over the shared timeout, which wins over 30 seconds; for
            // example connect unset, timeout 10 gives Duration.ofSeconds(10), timeout 0.5 gives
            // Duration.ofMillis(500).
            var timeoutConnection = (options.GetTimeouts()!.Connect ?? options.GetTimeouts()!.Seconds ?? 30);
            var timeoutRead = options.GetTimeouts()!.Read ?? options.GetTimeouts()!.Seconds ?? 30;
            constructor.AppendLine($"        requestFactory.setConnectTimeout({ToDuration(timeoutConnection)});");
            constructor.AppendLine($"        requestFactory.setReadTimeout({ToDuration(timeoutRead)});");
            constructor.AppendLine("        this.restClient = restClientBuilder.baseUrl(baseUrl).requestFactory(requestFactory).build();");
        }
        else
        {
            constructor.AppendLine("        this.restClient = restClientBuilder.baseUrl(baseUrl).build();");
        }

        if (!string.IsNullOrEmpty(options.GetBearerToken()))
        {
            // The option holds the name of an environment variable, not the token itself; the
            // generated code reads that variable at runtime with System.getenv.
            constructor.AppendLine($"        this.authToken = System.getenv(\"{options.GetBearerToken()}\");");
        }

        if (!string.IsNullOrEmpty(options.GetBasicAuth()))
        {
            // Both basic auth options are environment variable names, one for the username and one
            // for the password.
            constructor.AppendLine($"        this.username = System.getenv(\"{options.GetBasicAuth()}\");");
            constructor.AppendLine($"        this.password = System.getenv(\"{options.GetBasicAuthPassword()}\");");
        }

        if (options.ExtraHeaders != null)
        {
            foreach (KeyValuePair<string, string> header in options.ExtraHeaders)
            {
                string fieldName = RestClientCodeGenerator.ToHeaderVariableName(header.Key);
                // The header key gives the field name, and the header value names the environment
                // variable that supplies it.
                constructor.AppendLine($"        this.{fieldName} = System.getenv(\"{header.Value}\");");
            }
        }

        constructor.AppendLine("    }");

        return constructor.ToString();
    }

    /// <summary>
    /// Wraps the signature and body from the injected generators in braces; the leading blank line
    /// separates the method from the previous member.
    /// </summary>
    public string RenderOperation(ApiOperation operation)
    {
        string signature = m_signatureGenerator.GenerateSignature(operation);
        // Before any GenerateClient call m_options is null, so the body is built from fresh
        // default options.
        string body = m_httpCallGenerator.GenerateOperationWithOptions(operation, m_options ?? new ClientGeneratorOptions());

        var method = new StringBuilder();
        method.AppendLine();
        method.AppendLine(signature);
        method.AppendLine("    {");
        method.Append(body);
        method.AppendLine("    }");
        return method.ToString();
    }

    /// <summary>
    /// Registers "$param" + name + "Type" for each typed parameter, using OriginalName when set and
    /// keeping the name as written. Then it registers the request body type and hands over to
    /// RegisterOperationReferences.
    /// </summary>
    private void WriteOperationTemplate(ApiOperation operation, ITemplateParameters writer)
    {
        foreach (OperationParameter parameter in operation.GetParameters())
        {
            string parameterName = parameter.OriginalName ?? parameter.Name;
            if (parameter.GetSchemaType() != null)
            {
                writer.AddMissingTemplateType("$param" + parameterName + "Type", parameter.GetSchemaType());
            }
        }

        if (operation.RequestBody?.GetSchemaType() != null)
        {
            writer.AddMissingTemplateType("$requestBodyType", operation.RequestBody.GetSchemaType());
        }

        m_templateReferenceService.RegisterOperationReferences(operation, writer);
    }

    /// <summary>
    /// A Java Duration of the given seconds: whole seconds as Duration.ofSeconds, a fraction kept
    /// in milliseconds.
    /// </summary>
    private static string ToDuration(double seconds)
    {
        // Whole values give seconds and fractions give rounded milliseconds: 10 gives
        // Duration.ofSeconds(10), and 2.5 gives Duration.ofMillis(2500).
        return seconds % 1 == 0
            ? $"Duration.ofSeconds({(long)seconds})"
            : $"Duration.ofMillis({(long)Math.Round(seconds * 1000)})";
    }

    /// <summary>
    /// Null or empty names give DefaultClient. Otherwise the name is sanitized, runs of underscores
    /// collapse to one and edge underscores are trimmed, so a__b_ becomes a_b and then AB. Client
    /// is appended unless the name ends in Client or Service.
    /// </summary>
    private static string GetClientName(string? serviceName)
    {
        if (string.IsNullOrEmpty(serviceName))
        {
            return "DefaultClient";
        }

        var capitalized = ToPascalCase(Regex.Replace(StringHelper.Sanitize(serviceName!, '_'), "_+", "_").Trim('_'));

        capitalized = StringHelper.Sanitize(capitalized, "_");

        // Add Client suffix if not present and name doesn't end with Service
        if (!capitalized.EndsWith("Client") && !capitalized.EndsWith("Service"))
        {
            capitalized += "Client";
        }

        return capitalized;
    }

    /// <summary>
    /// Operations collide when they share a base name and a count of query, header and path
    /// parameters, plus one for a request body. In each collision the first operation keeps the
    /// name and the rest are numbered: three getItem operations become getItem, getItem2 and
    /// getItem3.
    /// </summary>
    private static void AssignUniqueMethodNames(List<ApiOperation> operations, ClientGeneratorOptions options)
    {
        // Pre-assign unique method name suffixes to operations that would collide.
        Dictionary<string, List<ApiOperation>> groups = new Dictionary<string, List<ApiOperation>>();
        foreach (ApiOperation operation in operations)
        {
            var baseName = GenerateMethodName(operation, options);
            var parameterCount = operation.GetParameters().Count(p => p.GetLocation() == ParameterLocation.Query || p.GetLocation() == ParameterLocation.Header || p.GetLocation() == ParameterLocation.Path) +
                (operation.RequestBody != null ? 1 : 0);

            string key = $"{baseName}|{parameterCount}";
            if (!groups.ContainsKey(key))
            {
                groups[key] = new List<ApiOperation>();
            }
            groups[key].Add(operation);
        }

        foreach (List<ApiOperation> group in groups.Values.Where(g => g.Count > 1))
        {
            // If MethodNamesRule is set, it runs again here for the first operation of the group.
            var baseName = GenerateMethodName(group[0], options);
            for (int i = 1; i < group.Count; i++)
            {
                // Overwrites any custom name that GenerateMethodName stored for this operation
                // earlier.
                group[i].GetExtensions()["JavaMethodName"] = $"{baseName}{i + 1}";
            }
        }
    }

    /// <summary>
    /// Generates a method name, honoring user MethodNamesRule if set.
    /// </summary>
    private static string GenerateMethodName(ApiOperation operation, ClientGeneratorOptions options)
    {
        // A non-empty result from MethodNamesRule replaces the generated name and is also stored
        // as the operation's JavaMethodName. A null or empty result keeps the generated name and
        // writes nothing.
        var generatedName = CreateCamelCaseMethodName(operation.GetOperationId());

        // Check if user wants to override method names via callback
        if (options.MethodNamesRule != null)
        {
            var context = new MethodNameContext(operation, generatedName);
            var customName = options.MethodNamesRule(context);
            if (!string.IsNullOrEmpty(customName))
            {
                operation.GetExtensions()["JavaMethodName"] = customName!;
                return customName!;
            }
        }

        return generatedName;
    }

    /// <summary>
    /// Takes the last segment after splitting on dots, underscores and hyphens, then strips invalid
    /// characters and lowercases the first character. For example, pets.ListPets gives listPets,
    /// list_pets gives pets, 2fa gives _2fa, and null, empty or delimiter-only ids give method.
    /// </summary>
    internal static string CreateCamelCaseMethodName(string? operationId)
    {
        if (string.IsNullOrEmpty(operationId))
        {
            return "method";
        }

        // Split on common delimiters, remove dots and take the last segment if it's a path-like name
        var segments = operationId!.Split(new[] { '.', '_', '-' }, StringSplitOptions.RemoveEmptyEntries);
        // A single segment keeps the whole id, delimiters included, and the regex below strips
        // them: -getPets gives getPets.
        var name = segments.Length > 1 ? segments.Last() : operationId;

        // Sanitize: remove invalid Java identifier characters, keep only letters/digits/underscore
        name = Regex.Replace(name, @"[^a-zA-Z0-9_]", "");
        if (string.IsNullOrEmpty(name))
        {
            return "method";
        }

        // Ensure it does not start with a digit (Java requirement)
        if (char.IsDigit(name[0]))
        {
            name = "_" + name;
        }

        // camelCase the result for Java methods
        return char.ToLowerInvariant(name[0]) + name.Substring(1);
    }

    /// <summary>
    /// Uppercases the first letter of each segment, splitting on underscores, hyphens, spaces and
    /// dots, without lowercasing the rest: USER_ID gives USERID, and userAccounts gives
    /// UserAccounts.
    /// </summary>
    private static string ToPascalCase(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        // If the string contains underscores, hyphens, spaces, or dots, convert to PascalCase
        if (value.Contains('_') || value.Contains('-') || value.Contains(' ') || value.Contains('.'))
        {
            // Split on separators and capitalize each segment
            var segments = value.Split(new[] { '_', '-', ' ', '.' }, StringSplitOptions.RemoveEmptyEntries);
            // RemoveEmptyEntries leaves no empty segment, so s[0] always exists.
            return string.Join("", segments.Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1)));
        }

        return char.ToUpperInvariant(value[0]) + value.Substring(1);
    }
}
