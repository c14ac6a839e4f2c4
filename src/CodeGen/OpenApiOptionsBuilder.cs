using App.Setup;
using EvteNia.OpenApi.Options.Fluent;

namespace CodeGen;

/// <summary>
/// Provides fluent API for configuring OpenAPI options.
/// </summary>
internal class OpenApiOptionsBuilder : IOpenApiOptionsBuilder
{
    private readonly OperationFilters _options;

    /// <summary>
    /// The builder changes the options object it is given, so changes are seen by every holder of
    /// that object.
    /// </summary>
    public OpenApiOptionsBuilder(OperationFilters options)
    {
        _options = options ?? throw new ArgumentNullException(nameof(options));
    }

    /// <summary>
    /// Enables strict validation of OpenAPI documents.
    /// When enabled, the generator will fail if the document has any validation errors.
    /// </summary>
    public IOpenApiOptionsBuilder WithStrictValidation()
    {
        _options.SetEnabled(true);
        return this;
    }

    /// <summary>
    /// Adds a filter to control which operations (methods) are generated.
    /// Only operations for which the filter returns true will be generated.
    /// </summary>
    /// <param name="filter">Function that receives OperationContext and returns true to generate the operation.</param>
    public IOpenApiOptionsBuilder WithOperationFilter(Func<EvteNia.OpenApi.Models.IOperationContext, bool> filter)
    {
        _options.SetOperationFilter(filter);
        return this;
    }

    /// <summary>
    /// Adds a filter to control which header parameters are generated.
    /// </summary>
    /// <param name="filter">Function that receives HeaderFilterContext and returns true to generate the header.</param>
    public IOpenApiOptionsBuilder WithHeaderFilter(Func<EvteNia.OpenApi.Models.IHeaderFilterContext, bool> filter)
    {
        _options.SetHeaderFilter(filter);
        return this;
    }
}
