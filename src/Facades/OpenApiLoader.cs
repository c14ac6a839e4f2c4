/*
 * Turns an OpenAPI source into an ApiModel. A source string is resolved as an http or https
 * address, a file path, or raw document text, and the text is parsed with OpenApiStringReader. The
 * ApiModelMapper from a service provider then converts the parsed document. Each load builds a new
 * provider, either through the settable ServiceProviderFactory delegate or by registering the
 * default services. Strict validation is carried as the enabled flag of OperationFilters: it
 * decides whether parser errors throw, and it also reaches the provider.
 */
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Readers;
using SimpleServiceProvider;
using App.Setup;

namespace Facades;

internal static class OpenApiLoader
{
    /// <summary>
    /// When set, this delegate replaces the default registration for every provider built here.
    /// Because it is static, it applies to all later loads in the process.
    /// </summary>
    private static Func<OperationFilters, ServiceProvider>? _serviceProviderDelegate;

    internal static Func<OperationFilters, ServiceProvider>? ServiceProviderFactory
    {
        get => _serviceProviderDelegate;
        set => _serviceProviderDelegate = value;
    }

    private static ServiceProvider CreateOpenApiProvider()
    {
        // Passes null filters, so the default registration falls back to a new OperationFilters,
        // while a custom delegate receives the null as it is.
        return CreateOpenApiProvider(null!);
    }

    private static ServiceProvider CreateOpenApiProvider(OperationFilters options)
    {
        if (_serviceProviderDelegate != null) return _serviceProviderDelegate(options);

        var services = new ServiceProvider();
        ServiceRegistry.RegisterServices(services, options);
        return services;
    }

    public static ApiModel LoadFromSource(string source)
    {
        return LoadFromSource(source, false);
    }

    /// <summary>
    /// The boolean overloads wrap the flag in a new OperationFilters that has only its enabled flag
    /// set.
    /// </summary>
    public static ApiModel LoadFromSource(string source, bool strictValidation)
    {
        var filters = new OperationFilters();
        filters.SetEnabled(strictValidation);
        return LoadFromSource(source, filters);
    }

    /// <summary>
    /// Resolves a web address, file path or raw text to content and converts it with the given
    /// filters, which both control strict parsing and are registered in the provider used for
    /// conversion.
    /// </summary>
    internal static ApiModel LoadFromSource(string source, OperationFilters options)
    {
        if (string.IsNullOrEmpty(source))
            throw new ArgumentException("OpenAPI source cannot be null or empty", nameof(source));

        // Check if it's a URL
        if (Uri.TryCreate(source, UriKind.Absolute, out var uri))
        {
            // Only http and https count as addresses. Any other absolute URI, such as the file URI
            // a rooted path parses to, falls through to the path checks.
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                // Download content from URL
                var content = CreateOpenApiProvider().Get<IDocumentFetcher>().FetchContentAsync(uri.ToString()).GetAwaiter().GetResult();
                return LoadFromContent(content, options);
            }
        }

        // Check if it looks like a file path
        bool looksLikeFile = source.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ||
                            source.EndsWith(".yaml", StringComparison.OrdinalIgnoreCase) ||
                            source.EndsWith(".yml", StringComparison.OrdinalIgnoreCase);
        
        // A name ending in .json, .yaml or .yml, or a rooted path, must exist as a file. For
        // example, a missing "spec.yaml" throws FileNotFoundException instead of being parsed as
        // text.
        if (looksLikeFile || Path.IsPathRooted(source))
        {
            // It looks like a file path at top level
            if (File.Exists(source))
            {
                // Read file content and process it like any other content
                var fileContent = File.ReadAllText(source);
                return LoadFromContent(fileContent, options);
            }
            else if (looksLikeFile || Path.IsPathRooted(source))
            {
                throw new FileNotFoundException($"OpenAPI file not found: {source}", source);
            }
        }

        // Check if it's a file path
        if (source.Contains(Path.DirectorySeparatorChar) || source.StartsWith("./") || source.StartsWith("../"))
        {
            // A relative path is read only if it exists and contains no brace or quote, so inline
            // JSON holding a slash is parsed as text rather than treated as a path.
            if (!source.Contains("{") && !source.Contains("\"") && File.Exists(source))
            {
                // Read file content and process it like any other content
                var fileContent = File.ReadAllText(source);
                return LoadFromContent(fileContent, options);
            }
        }

        // Otherwise treat it as OpenAPI content
        return LoadFromContent(source, options);
    }

    public static ApiModel LoadFromContent(string openApiContent)
    {
        return LoadFromContent(openApiContent, false);
    }

    public static ApiModel LoadFromContent(string openApiContent, bool strictValidation)
    {
        if (string.IsNullOrEmpty(openApiContent))
            throw new ArgumentException("OpenAPI content cannot be null or empty", nameof(openApiContent));

        var document = ParseOpenApiDocument(openApiContent, strictValidation);
        var services = CreateOpenApiProvider();
        // The flag is set on the provider's own filters so the conversion sees the same strictness
        // the parse used.
        services.Get<OperationFilters>().SetEnabled(strictValidation);
        return services.Get<ApiModelMapper>().Convert(document);
    }

    public static ApiModel LoadFromDocument(OpenApiDocument document)
    {
        if (document == null)
            throw new ArgumentNullException(nameof(document));

        // Converts a document that is already parsed, using default filters; no parse-time
        // validation applies.
        return CreateOpenApiProvider().Get<ApiModelMapper>().Convert(document);
    }

    private static OpenApiDocument ParseOpenApiDocument(string content, bool strictValidation = false)
    {
        try
        {
            var reader = new OpenApiStringReader();
            var document = reader.Read(content, out OpenApiDiagnostic diagnostic);

            // Without strict validation, the document is returned even when the reader reported
            // errors.
            if (diagnostic.Errors.Any() && strictValidation)
            {
                var errorMessages = string.Join("; ", diagnostic.Errors.Select(e => e.Message));
                throw new InvalidOperationException($"OpenAPI document parsing failed: {errorMessages}");
            }

            return document;
        }
        catch (FormatException ex) when (ex.Message.Contains("was not recognized as a valid Boolean"))
        {
            // This happens with OpenAPI 3.1 which uses exclusiveMaximum/exclusiveMinimum as numbers instead of booleans
            throw new NotSupportedException(
                "OpenAPI 3.1 is not yet supported. The document appears to use OpenAPI 3.1 syntax (e.g., exclusiveMaximum/exclusiveMinimum as numbers instead of booleans). Please use OpenAPI 3.0 format.",
                ex);
        }
        catch (Exception ex) when (!(ex is InvalidOperationException || ex is NotSupportedException))
        {
            // Any other failure is wrapped in InvalidOperationException. The filter lets the
            // strict-mode error above and any NotSupportedException through unwrapped.
            throw new InvalidOperationException($"Failed to parse OpenAPI content: {ex.Message}", ex);
        }
    }

    private static ApiModel LoadFromContent(string openApiContent, OperationFilters options)
    {
        if (string.IsNullOrEmpty(openApiContent))
            throw new ArgumentException("OpenAPI content cannot be null or empty", nameof(openApiContent));
        
        // One filters object controls parse strictness and is also handed to the provider that
        // does the conversion.
        var document = ParseOpenApiDocument(openApiContent, options.GetEnabled());

        return CreateOpenApiProvider(options).Get<ApiModelMapper>().Convert(document);
    }
}
