/*
 * Gives the security entries that apply to one operation, as strings.
 */
using System.Collections.Generic;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    internal interface ISecurityExtractor
    {
        List<string> Extract(OpenApiDocument document, OpenApiOperation operation);
    }
}
