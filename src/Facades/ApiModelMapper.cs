using Microsoft.OpenApi.Models;

namespace Facades;

/// <summary>
/// Turns a parsed document into an ApiModel.
/// </summary>
internal interface ApiModelMapper
{
    ApiModel Convert(OpenApiDocument document);
}
