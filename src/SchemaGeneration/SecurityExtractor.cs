using System.Collections.Generic;
using System.Linq;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// The names of the security schemes an operation requires: its own requirements, else the
    /// document's.
    /// </summary>
    internal class SecurityExtractor : ISecurityExtractor
    {
        public List<string> Extract(OpenApiDocument document, OpenApiOperation operation)
        {
            var requirements = operation.Security?.Count > 0 ? operation.Security : document.SecurityRequirements;
            return requirements?.SelectMany(r => r.Keys).Select(s => s.Reference?.Id ?? s.Name).Distinct().ToList()
                ?? new List<string>();
        }
    }
}
