/*
 * Turns API operation identifiers, and HTTP verb and path pairs, into camel-cased method names.
 * ResolveOperationName splits an identifier on dots, underscores and hyphens, drops version, "api"
 * and tag-derived segments, and joins the rest; if nothing is left it falls back to
 * GenerateOperationNameFromId. BuildMethodRouteName joins the lowercased verb with Pascal-cased
 * path segments. Both finish in ProcessCamelCase, which shortens runs of capitals. The class holds
 * only static compiled regexes, so calls share no mutable state.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace App.Bindings
{
    internal class OperationNameResolver : SchemaGeneration.IOperationNameResolver
    {
        private static readonly Regex s_versionSegmentRegex = new("^v\\d+$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches two or more capitals followed by a capital and a lowercase letter, a digit, or
        /// the end. In "AIChat" the greedy "AIC" backtracks to "AI", because "Ch" satisfies the
        /// lookahead.
        /// </summary>
        private static readonly Regex s_upperCaseRegex = new("([A-Z]{2,})(?=[A-Z][a-z]|$|\\d)", RegexOptions.Compiled);

        public string ResolveOperationName(string operationName, string tag)
        {
            if (string.IsNullOrEmpty(operationName)) return "unknownOperation";

            var segments = operationName.Split(new[] { '.', '_', '-' }, StringSplitOptions.RemoveEmptyEntries);

            // Build reserved tag-derived name tokens
            var reservedTokens = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // With tag "Users" the set holds Users, UsersController, UsersService, UsersApi,
            // Userss and UserssController, and lookups ignore case.
            if (!string.IsNullOrEmpty(tag))
            {
                reservedTokens.Add(tag);
                reservedTokens.Add(tag + "Controller");
                reservedTokens.Add(tag + "Service");
                reservedTokens.Add(tag + "Api");
                reservedTokens.Add(tag + "s");
                reservedTokens.Add(tag + "sController");
            }

            // Example: "UsersController.Get_Item" with tag "Users" splits into UsersController,
            // Get and Item. The first is reserved, so the result is "get" + "Item", giving
            // "getItem".
            var cleanedSegments = segments
                .Where(s => !s_versionSegmentRegex.IsMatch(s))
                .Where(s => reservedTokens.All(t => !string.Equals(s, t, StringComparison.OrdinalIgnoreCase)))
                .Where(s => !string.Equals(s, "api", StringComparison.OrdinalIgnoreCase))
                .ToArray();

            // For example, "v2" alone, or "Users" with tag "Users", reaches this fallback; the
            // second gives "users".
            if (!cleanedSegments.Any())
            {
                // If all segments are version suffixes or tag-derived names, fall back to the whole name
                return GenerateOperationNameFromId(operationName);
            }

            // The first segment is lowercased whole and the rest go through ToPascalCase, so a
            // leading "getById" becomes "getbyid".
            var result = string.Join("", cleanedSegments.Select((s, i) =>
                i == 0 ? s.ToLowerInvariant() : ToPascalCase(s)));

            return ProcessCamelCase(result);
        }

        public string BuildMethodRouteName(string httpMethod, string path)
        {
            if (string.IsNullOrEmpty(httpMethod)) httpMethod = "get";
            if (string.IsNullOrEmpty(path)) return httpMethod.ToLowerInvariant() + "Unknown";

            // Clean path to generate method name: remove {}, replace / with camelCase
            var cleanPath = Regex.Replace(path, @"\{([^}]+)\}", match => ToPascalCase(match.Groups[1].Value));
            // "POST" with "/users/{userId}/orders" becomes users, Userid and orders here, and the
            // method returns "postUsersUseridOrders".
            var segments = cleanPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            var httpPart = httpMethod.ToLowerInvariant();
            var pathPart = string.Join("", segments.Select(s => ToPascalCase(s)));

            return ProcessCamelCase(httpPart + pathPart);
        }

        private static string GenerateOperationNameFromId(string operationName)
        {
            if (string.IsNullOrEmpty(operationName)) return operationName;

            var processed = ProcessCamelCase(operationName);
            // Lower the first letter so the name reads as a method name
            if (processed.Length > 0 && char.IsUpper(processed[0]))
            {
                return char.ToLowerInvariant(processed[0]) + processed.Substring(1);
            }
            return processed;
        }

        private static string ToPascalCase(string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            // Upper-case the first letter and lower-case the rest
            return char.ToUpperInvariant(input[0]) + input.Substring(1).ToLowerInvariant();
        }

        private static string ProcessCamelCase(string input)
        {
            // Runs of capitals such as "AI" in "AIChat" are reduced to "Ai",
            // so the name stays camel-cased.

            return s_upperCaseRegex.Replace(input, match =>
            {
                var matchStr = match.Value;
                // Each matched run keeps its first capital and lowercases the rest: "getHTTP"
                // becomes "getHttp", and "HTTPStatus" becomes "HttpStatus".
                return char.ToUpperInvariant(matchStr[0]) + matchStr.Substring(1).ToLowerInvariant();
            });
        }
    }
}
