using App.Setup;
using App.Descriptors;
using App.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Facades;

namespace SchemaGeneration;

/// <summary>
/// MethodNameResolver - resolves method and service names
/// </summary>
internal class MethodNameResolver : IJavaMethodNameResolver
{
    public string ResolveUniqueMethodName(ApiOperation operation, HashSet<string> usedNames, string serviceClientClassName, IEnumerable<ApiOperation> allOperations, ClientOptionsBase options)
    {
        var methodName = GetOperationName(operation, serviceClientClassName, options);

        // Call context converter if specified
        if (options.MethodNamesRule != null)
        {
            var endpoint = new MethodNameContext.OperationInfo(operation);
            var service = new MethodNameContext.HttpClientClassInfo(serviceClientClassName);
            // Every operation is wrapped each time this runs, so the cost grows with the total
            // number of operations for each method named.
            var allEndpoints = allOperations.Select(op => new MethodNameContext.OperationInfo(op)).ToList();
            var context = new MethodNameContext(endpoint, service, allEndpoints, methodName);

            var customName = options.MethodNamesRule(context);
            if (!string.IsNullOrWhiteSpace(customName))
            {
                return MakeUnique(customName, usedNames);
            }
        }

        return MakeUnique(methodName, usedNames);
    }

    public string GetOperationName(ApiOperation operation, string serviceClientClassName, ClientOptionsBase options)
    {
        var operationName = ExtractOperationName(operation.GetOperationId(), serviceClientClassName, options);
        var converted = ToCamelCase(operationName);
        return SanitizeIdentifier(converted); // Handles leading digits and ensures TypeScript validity
    }

    /// <summary>
    /// Converts a raw operation name (e.g., from OpenAPI operationId) to a proper method name
    /// Handles patterns like: TagName_methodName or tag-name_method_name
    /// and strips common service prefixes
    /// </summary>
    public string ExtractOperationName(string operationName, string serviceClientClassName, ClientOptionsBase options)
    {
        if (string.IsNullOrEmpty(operationName))
            return "execute"; // Default fallback

        // Split by common separators (., _ and -)
        var parts = operationName.Split(new[] { '.', '_', '-' }, StringSplitOptions.RemoveEmptyEntries);

        if (parts.Length == 0)
            return operationName; // No available operation name pattern, return original

        // Strip common service prefixes (e.g., pet-pet-delete-id-pet -> delete_id_pet)
        // Track which parts to skip
        var partsToSkip = new List<string>();
        
        // Build list of prefixes to check
        if (!string.IsNullOrEmpty(serviceClientClassName))
        {
            var serviceNameLower = serviceClientClassName.ToLowerInvariant();
            // The service name is reduced to lowercase letters and digits, so "PetService" is
            // matched both as "petservice" and, with the suffix cut, as "pet".
            partsToSkip.Add(System.Text.RegularExpressions.Regex.Replace(serviceNameLower, "[^a-z0-9]", ""));
            
            // Also try without "Service" suffix
            if (serviceNameLower.EndsWith("service"))
            {
                // Seven is the length of "service" and ten is the length of "controller", so only
                // that suffix is cut.
                var withoutService = serviceNameLower.Substring(0, serviceNameLower.Length - 7); // Remove "Service"
                partsToSkip.Add(System.Text.RegularExpressions.Regex.Replace(withoutService, "[^a-z0-9]", ""));
            }
            
            // Also try without "Controller" suffix
            if (serviceNameLower.EndsWith("controller"))
            {
                var withoutController = serviceNameLower.Substring(0, serviceNameLower.Length - 10); // Remove "Controller"
                partsToSkip.Add(System.Text.RegularExpressions.Regex.Replace(withoutController, "[^a-z0-9]", ""));
            }
        }

        // Find the first part that matches a service prefix
        var startIndex = 0;
        if (partsToSkip.Any())
        {
            // Only the first matching part counts, and everything before it is dropped as well.
            // For "api_pet_getById" with service "PetService", the result starts from "getById".
            for (int i = 0; i < parts.Length; i++)
            {
                var part = parts[i].ToLowerInvariant();
                
                // Clean part: remove non-alphanumeric characters for comparison
                var cleanedPart = System.Text.RegularExpressions.Regex.Replace(part, "[^a-z0-9]", "");
                
                if (partsToSkip.Contains(cleanedPart) ||
                    partsToSkip.Any(p => !string.IsNullOrEmpty(p) && cleanedPart.StartsWith(p)))
                {
                    // Skip this part and use the rest
                    if (i + 1 < parts.Length)
                    {
                        startIndex = i + 1;
                        break;
                    }
                    // If no more parts, keep current index
                    break;
                }
            }
        }

        // Get the relevant parts after skipping prefix
        var relevantParts = parts.Skip(startIndex).ToArray();

        // If no parts left, use the last original part
        if (relevantParts.Length == 0)
            return parts[parts.Length - 1]; // Fallback to last part

        // If only one part remains, apply normal processing
        if (relevantParts.Length == 1)
        {
            // Parts are joined in PascalCase here. GetOperationName then lowers only the first
            // letter, so "pet_get_by_id" becomes "GetById" and then "getById".
            return NormalizeWord(relevantParts[0]);
        }

        // Multiple parts remain - normalize each and concatenate them
        var firstPart = relevantParts[0];
        var result = NormalizeWord(firstPart);

        for (int i = 1; i < relevantParts.Length; i++)
        {
            var part = relevantParts[i];
            if (part.Length > 0)
            {
                var convertedPart = NormalizeWord(part);
                result += convertedPart;
            }
        }

        return result;
    }

    /// <summary>
    /// Converts a group name to a PascalCase service class name ending in "Service"
    /// </summary>
    public string GetServiceName(string groupName, ClientOptionsBase options)
    {
        var cleanedName = groupName;

        // Turn patterns like "name(detail)" into "name-detail"
        if (cleanedName.Contains('(') && cleanedName.Contains(')'))
        {
            var openIndex = cleanedName.IndexOf('(');
            var closeIndex = cleanedName.IndexOf(')');
            // A paren at index 0 or a ")" before the first "(" falls through to removing the
            // parens. Only the first pair is handled, and any text after ")" is dropped.
            if (openIndex > 0 && closeIndex > openIndex)
            {
                var head = cleanedName.Substring(0, openIndex);
                var inner = cleanedName.Substring(openIndex + 1, closeIndex - openIndex - 1);

                if (!string.IsNullOrWhiteSpace(inner))
                {
                    cleanedName = $"{head}-{inner}";
                }
                else
                {
                    cleanedName = head;
                }
            }
            else
            {
                // Remove parentheses if pattern doesn't match
                cleanedName = cleanedName.Replace("(", "").Replace(")", "");
            }
        }

        var serviceName = ToPascalCase(cleanedName);
        // The suffix is added only when it is missing, so "pets" becomes "PetsService" while
        // "PetService" stays as it is.
        if (!serviceName.EndsWith("Service"))
        {
            serviceName += "Service";
        }

        // A leading digit gets a leading underscore, so "3d" becomes "_3dService".
        if (!string.IsNullOrEmpty(serviceName) && char.IsDigit(serviceName[0]))
        {
            serviceName = "_" + serviceName;
        }

        return serviceName;
    }

    /// <summary>
    /// Builds the service identifier from a group name and the configured suffix
    /// </summary>
    public string GetServiceIdentifier(string groupName, ClientOptionsBase options)
    {
        var cleanedName = groupName;

        // Turn patterns like "name(detail)" into "name-detail"
        if (cleanedName.Contains('(') && cleanedName.Contains(')'))
        {
            var openIndex = cleanedName.IndexOf('(');
            var closeIndex = cleanedName.IndexOf(')');
            if (openIndex > 0 && closeIndex > openIndex)
            {
                var head = cleanedName.Substring(0, openIndex);
                var inner = cleanedName.Substring(openIndex + 1, closeIndex - openIndex - 1);

                if (!string.IsNullOrWhiteSpace(inner))
                {
                    cleanedName = $"{head}-{inner}";
                }
                else
                {
                    cleanedName = head;
                }
            }
            else
            {
                // Remove parentheses if pattern doesn't match
                cleanedName = cleanedName.Replace("(", "").Replace(")", "");
            }
        }

        var identifier = cleanedName.ToSnakeCase("-");
        // Without options or a configured suffix, the identifier ends in ".service".
        var suffix = options?.GetClientSuffix() ?? "service";
        return identifier + "." + suffix;
    }

    /// <summary>
    /// Returns the name, or the name with the first free number appended when it is already used
    /// </summary>
    private string MakeUnique(string name, HashSet<string> usedNames)
    {
        // The chosen name is recorded in usedNames, so each call reserves the name it returns.
        if (!usedNames.Contains(name))
        {
            usedNames.Add(name);
            return name;
        }

        // Numbering starts at 2: "get" is followed by "get2", then "get3". A name already ending
        // in a digit can give confusing results, such as "v1" becoming "v12".
        var counter = 2;
        string candidate;
        do
        {
            candidate = $"{name}{counter}";
            counter++;
        } while (usedNames.Contains(candidate));

        usedNames.Add(candidate);
        return candidate;
    }

    /// <summary>
    /// Ensures operation name is a valid identifier with leading digits handled and TypeScript-safe characters only.
    /// Only filters out characters that are NOT valid in TypeScript identifiers.
    /// </summary>
    private string SanitizeIdentifier(string operationName)
    {
        if (string.IsNullOrEmpty(operationName))
            return "execute";

        // Filter out characters that are not valid in TypeScript identifiers
        // Only allow: A-Z, a-z, 0-9, and underscore (_)
        var cleanedName = System.Text.RegularExpressions.Regex.Replace(operationName, "[^a-zA-Z0-9_]", "");
        if (cleanedName.Length == 0)
            return "execute";
        
        // Ensure first character is a letter or underscore (not a digit)
        if (!char.IsLetter(cleanedName[0]) && cleanedName[0] != '_')
        {
            cleanedName = "_" + cleanedName;
        }

        return cleanedName;
    }

    /// <summary>
    /// Converts string to camelCase
    /// A single part keeps its inner capitals: "FindByStatus" -> "findByStatus", "petById" -> "petById",
    /// an all-uppercase part is lowercased: "PETID" -> "petid".
    /// Several parts are joined with the first lowercased and the others capitalized:
    /// "TagName_methodName" -> "tagnameMethodname"
    /// </summary>
    private string ToCamelCase(string name)
    {
        if (string.IsNullOrEmpty(name))
            return name;

        // Split by common separators (dots, hyphens, underscores, spaces) and filter empty entries
        var parts = Regex.Split(name, @"[^a-zA-Z0-9]+").Where(p => !string.IsNullOrEmpty(p)).ToArray();
        
        if (parts.Length == 0)
            return name;

        // Handle single part case
        if (parts.Length == 1)
        {
            var singlePart = parts[0];
            
            // If first char is lowercase, preserve entire name (e.g., "petById" -> "petById")
            if (char.IsLower(singlePart[0]))
            {
                // Check if there's any uppercase in the rest - preserve as-is for camelCase
                if (singlePart.Any(char.IsUpper))
                    return singlePart; // Preserve camelCase: "petById" -> "petById"
            }
            
            // If first char is uppercase
            if (char.IsUpper(singlePart[0]))
            {
                // All uppercase: convert to lowercase
                if (singlePart.Length > 1 && singlePart.All(char.IsUpper))
                    return singlePart.ToLowerInvariant(); // "PETID" -> "petid"
                
                // Camel-Pascal case: lowercase first char only
                return char.ToLowerInvariant(singlePart[0]) + singlePart.Substring(1); // "FindByStatus" -> "findByStatus"
            }
            
            return singlePart;
        }

        // Multiple parts: first part lowercase, every other part capitalized with the rest lowercase
        var firstPart = parts[0].ToLowerInvariant();
        
        var result = firstPart;
        
        // Process method parts
        for (int i = 1; i < parts.Length; i++)
        {
            if (!string.IsNullOrEmpty(parts[i]))
            {
                result += char.ToUpperInvariant(parts[i][0]) + parts[i].Substring(1).ToLowerInvariant(); // Capitalize and lowercase
            }
        }

        return result;
    }

    private string ToPascalCase(string operationName)
    {
        if (string.IsNullOrEmpty(operationName))
            return operationName;

        var camelCased = ToCamelCase(operationName);
        if (string.IsNullOrEmpty(camelCased))
            return camelCased;

        // Capitalize the first letter for PascalCase
        return char.ToUpperInvariant(camelCased[0]) + camelCased.Substring(1);
    }

    /// <summary>
    /// Converts a word to PascalCase, turning leading acronyms into a capitalized word
    /// (e.g., "HTTPRequest" -> "HttpRequest", "HTTPURL" -> "Httpurl")
    /// </summary>
    private string NormalizeWord(string word)
    {
        // A word of one character is returned as is, so "a" is not capitalized.
        if (string.IsNullOrEmpty(word) || word.Length <= 1)
            return word;

        // All-uppercase words: keep the first char, lowercase the rest
        if (word.All(char.IsUpper))
            return char.ToUpperInvariant(word[0]) + word.Substring(1).ToLowerInvariant();

        // Uppercase the first character if it's lowercase
        var processed = char.IsLower(word[0]) 
            ? char.ToUpperInvariant(word[0]) + word.Substring(1)
            : word;

        // Find consecutive Uppercase letters at the beginning
        int consecutiveUppercase = 0;
        for (int i = 0; i < processed.Length; i++)
        {
            if (char.IsUpper(processed[i]))
                consecutiveUppercase++;
            else
                break;
        }

        // If there are 2+ consecutive uppercase letters, handle as special case
        if (consecutiveUppercase >= 2)
        {
            // In this branch at least two uppercase letters begin the word, so forPreserve has at
            // least one character.
            if (consecutiveUppercase < processed.Length && 
                char.IsLower(processed[consecutiveUppercase]))
            {
                // The last uppercase letter starts the next word: "HTTPRequest" -> "Http" + "Request"
                var forPreserve = processed.Substring(0, consecutiveUppercase - 1); // "HTTP"
                var rest = processed.Substring(consecutiveUppercase - 1); // "Request"
                
                return char.ToUpperInvariant(forPreserve[0]) + forPreserve.Substring(1).ToLowerInvariant() + 
                       NormalizeInnerCapitals(rest);
            }
            else
            {
                // All consecutive uppercase (like "HTTPURL") -> "Httpurl"
                return char.ToUpperInvariant(processed[0]) + processed.Substring(1).ToLowerInvariant();
            }
        }
        else
        {
            // Single or no leading uppercase letter
            return NormalizeInnerCapitals(processed);
        }
    }

    private string NormalizeInnerCapitals(string word)
    {
        // Words of one or two characters are returned unchanged.
        if (string.IsNullOrEmpty(word) || word.Length <= 2)
            return word;

        var result = new System.Text.StringBuilder();
        int i = 0;

        while (i < word.Length)
        {
            // Count consecutive uppercase letters from current position
            int consecutiveUpper = 0;
            int startIdx = i;
            while (i < word.Length && char.IsUpper(word[i]))
            {
                consecutiveUpper++;
                i++;
            }

            if (consecutiveUpper == 0)
            {
                // No uppercase encountered, copy current character and continue
                result.Append(word[startIdx]);
                // This moves one step forward, so the loop always advances.
                i = startIdx + 1;
            }
            else if (consecutiveUpper == 1)
            {
                // Single uppercase letter, preserve it as-is
                result.Append(word[startIdx]);
            }
            else
            {
                // Multiple consecutive uppercase letters (e.g., "HTTP")
                if (i < word.Length && char.IsLower(word[i]))
                {
                    // Next character is lowercase, so keep last uppercase as-is
                    var forPreserve = word.Substring(startIdx, consecutiveUpper - 1);
                    var keepUpper = word.Substring(startIdx + consecutiveUpper - 1, 1);
                    
                    // Lowercase all but the first and the last uppercase letter
                    result.Append(char.ToUpperInvariant(forPreserve[0]));
                    result.Append(forPreserve.Substring(1).ToLowerInvariant());
                    result.Append(keepUpper);
                }
                else
                {
                    // All consecutive uppercase until end or non-letter appears
                    // Lowercase all but the first
                    var part = word.Substring(startIdx, consecutiveUpper);
                    result.Append(char.ToUpperInvariant(part[0]));
                    result.Append(part.Substring(1).ToLowerInvariant());
                }
            }
        }

        return result.ToString();
    }
}

/// <summary>
/// ParameterNameNormalizer - normalizes parameter names
/// </summary>
internal class ParameterNameNormalizer : IParameterTypeResolver
{
    private readonly INamingService _namingService;

    public ParameterNameNormalizer(INamingService namingService)
    {
        this._namingService = namingService ?? throw new ArgumentNullException(nameof(namingService));
    }

    public void NormalizeParameter(OperationParameter parameter)
    {
        if (parameter == null) throw new ArgumentNullException(nameof(parameter));

        // Initialize OriginalName (before any conversion)
        var originalName = string.IsNullOrEmpty(parameter.OriginalName) ? (parameter.Name ?? string.Empty) : parameter.OriginalName;
        parameter.OriginalName = originalName ?? string.Empty;

        // Convert name using naming conventions
        var convertedName = _namingService.ToVariableName(parameter.Name ?? string.Empty);
        parameter.ConvertedName = convertedName;

        // The variable gets a "_" prefix where the client class declares the name itself.
        parameter.VariableName = RestClientCodeGenerator.DeclaredNames.Contains(convertedName) ? "_" + convertedName : convertedName;

        // Preserve OriginalName (not modified by conversion)
        if (string.IsNullOrEmpty(parameter.OriginalName))
        {
            parameter.OriginalName = originalName;
        }
    }

    /// <summary>
    /// Static method to orchestrate parameter transformation - designed to be called by converters
    /// Normalizes the parameter unless all of its names are already set
    /// </summary>
    public static void EnsureNormalized(OperationParameter parameter, INamingService namingService)
    {
        if (parameter == null) return;

        // Validate that namingService is provided and not null
        if (namingService == null)
        {
            throw new ArgumentNullException(nameof(namingService), "IParameterNamingService is required. Inject it via DI or pass explicitly.");
        }

        // Only transform if not already transformed
        if (string.IsNullOrEmpty(parameter.ConvertedName) || string.IsNullOrEmpty(parameter.VariableName) || string.IsNullOrEmpty(parameter.OriginalName))
        {
            var converter = new ParameterNameNormalizer(namingService);
            converter.NormalizeParameter(parameter);
        }
    }
}
