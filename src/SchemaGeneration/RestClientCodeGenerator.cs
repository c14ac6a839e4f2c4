/*
 * Writes the Java source of one Spring RestClient call chain per ApiOperation, as text for a
 * method body. GenerateOperationWithOptions drives the build in order: an optional retry loop
 * opening, the HTTP method call, the URI section, content headers and body, then auth, extra and
 * parameter headers. After that come retrieve(), optional onStatus handlers, the response
 * extraction and the loop closing. The injected IReturnTypeGenerator supplies the return type,
 * which decides between returning a value and discarding the body. Parameter names become Java
 * identifiers through GetValueAccessorExpression unless a parameter carries its own VariableName.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using App.Descriptors;
using App.Setup;

namespace SchemaGeneration
{
    internal class RestClientCodeGenerator : IHttpCallGenerator
    {
        private readonly IReturnTypeGenerator _returnTypeGenerator;

        /// <summary>
        /// The names the client class declares itself: its fields, and the locals and lambda
        /// parameters of the method bodies written here. A parameter must not take one of them.
        /// </summary>
        internal static readonly HashSet<string> DeclaredNames = new HashSet<string>
        {
            "restClient", "authToken", "username", "password", "requestBody", "attempt", "e", "ie", "uriBuilder",
            "h", "status", "req", "resp"
        };

        public RestClientCodeGenerator(IReturnTypeGenerator returnTypeGenerator)
        {
            _returnTypeGenerator = returnTypeGenerator ?? throw new ArgumentNullException(nameof(returnTypeGenerator));
        }

        /// <summary>
        /// Uses fresh default options, which have no retry, status handlers, auth or extra headers,
        /// so only the bare request chain is produced.
        /// </summary>
        public string GenerateOperation(object obj)
        {
            return GenerateOperationWithOptions(obj, new ClientGeneratorOptions());
        }

        public string GenerateOperationWithOptions(object obj, ClientGeneratorOptions? options)
        {
            // Anything other than an ApiOperation yields a single Java comment line instead of an
            // exception.
            if (!(obj is ApiOperation operation))
            {
                return "        // Unknown operation\n";
            }

            // Lower-cased because it is written as the RestClient method name, so POST becomes
            // restClient.post(); a missing method means get.
            var httpMethod = operation.GetHttpMethod()?.ToLowerInvariant() ?? "get";
            var sb = new StringBuilder();
            var currentIndent = "        ";

            var returnType = _returnTypeGenerator.GetReturnType(operation);
            // The literal "void" from the return type generator turns off the return keyword, the
            // Accept header and body decoding.
            bool isVoidReturn = returnType == "void";

            // Comparing with true treats a null policy and a disabled one alike, as false.
            bool hasRetryPolicy = options?.GetRetryPolicy()?.IsEnabled() == true;
            if (hasRetryPolicy)
            {
                AppendRetryLoopStart(sb, currentIndent, options!.GetRetryPolicy()!);
                // Everything up to the catch sits inside the loop's try block, four spaces deeper
                // than the base eight.
                currentIndent = "            "; // 12 spaces inside retry loop
            }

            var returnStart = isVoidReturn ? "" : "return ";
            var bodilessHttpMethods = new[] { "get", "delete", "head", "options" };

            // Spring's get(), delete(), head() and options() return a spec without body(), so a
            // body on such a method needs the generic method(...) entry; DELETE with a body gives
            // restClient.method(org.springframework.http.HttpMethod.DELETE).
            if (operation.RequestBody != null && bodilessHttpMethods.Contains(httpMethod))
            {
                sb.AppendLine($"{currentIndent}{returnStart}restClient.method(org.springframework.http.HttpMethod.{httpMethod.ToUpperInvariant()})");
            }
            else
            {
                sb.AppendLine($"{currentIndent}{returnStart}restClient.{httpMethod}()");
            }

            sb.Append(BuildUriSection(operation, currentIndent + "    "));

            if (operation.RequestBody != null)
            {
                sb.AppendLine($"{currentIndent}    .contentType(MediaType.APPLICATION_JSON)");
            }

            if (!isVoidReturn)
            {
                sb.AppendLine($"{currentIndent}    .accept(MediaType.APPLICATION_JSON)");
            }

            if (operation.RequestBody != null)
            {
                sb.AppendLine($"{currentIndent}    .body(requestBody)");
            }

            if (!string.IsNullOrEmpty(options?.GetBearerToken()))
            {
                // Only the exact name Authorization gets the Bearer scheme prefix; a custom header
                // name carries the raw authToken.
                if (options!.AuthHeaderName == "Authorization")
                {
                    sb.AppendLine($"{currentIndent}    .header(\"Authorization\", \"Bearer \" + authToken)");
                }
                else
                {
                    sb.AppendLine($"{currentIndent}    .header(\"{options.AuthHeaderName}\", authToken)");
                }
            }

            if (!string.IsNullOrEmpty(options?.GetBasicAuth()))
            {
                // The generated Java computes the Base64 of username:password at call time, not
                // this generator.
                sb.AppendLine($"{currentIndent}    .header(\"Authorization\", \"Basic \" + java.util.Base64.getEncoder().encodeToString((username + \":\" + password).getBytes()))");
            }

            if (options?.ExtraHeaders != null)
            {
                foreach (var header in options.ExtraHeaders)
                {
                    // The value is a Java variable derived from the key, so X-Tenant-Id becomes
                    // tenantId.
                    var headerExpr = ToHeaderVariableName(header.Key);
                    sb.AppendLine($"{currentIndent}    .header(\"{header.Key}\", {headerExpr})");
                }
            }

            var headerParams = operation.GetParameters()
                .Where(p => p.GetLocation() == ParameterLocation.Header)
                .ToList();

            foreach (var param in headerParams)
            {
                // A parameter's own VariableName wins; otherwise the wire name is converted, while
                // the unconverted wire name stays the header literal.
                var parameterName = param.VariableName ?? GetValueAccessorExpression(param.Name);
                var valueExpression = $"String.valueOf({parameterName})";
                var headerNameLiteral = param.Name;

                if (param.IsRequired())
                {
                    sb.AppendLine($"{currentIndent}    .header(\"{headerNameLiteral}\", {valueExpression})");
                }
                else
                {
                    // An optional header is set only when its value is non-null at run time,
                    // through a headers consumer whose lambda parameter is h.
                    sb.AppendLine($"{currentIndent}    .headers(h -> {{ if ({parameterName} != null) h.set(\"{headerNameLiteral}\", {valueExpression}); }})");
                }
            }

            // onStatus handlers and the body extraction belong to the response spec that
            // retrieve() returns, so they must come after it.
            sb.AppendLine($"{currentIndent}    .retrieve()");

            // Generate status handlers (onStatus)
            if (options?.GetResponseHandlers() != null)
            {
                AppendOnStatusHandlers(sb, currentIndent + "    ", options.GetResponseHandlers()!);
            }

            sb.Append(BuildResponseSection(operation, returnType, currentIndent + "    "));

            if (hasRetryPolicy)
            {
                // Closes the loop at the same base indent the loop opening used.
                currentIndent = "        ";
                AppendRetryLoopEnd(sb, currentIndent, options!.GetRetryPolicy()!, isVoidReturn);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Sorts the configured status codes into two lists by action, skips any other action, and
        /// writes at most two onStatus calls, success first. For {404: Ignore, 500: Throw, 503:
        /// Throw} it writes an empty handler for status.value() == 404 and a throwing one for
        /// status.value() == 500 || status.value() == 503. Codes appear in the order the handler
        /// collection enumerates them.
        /// </summary>
        private void AppendOnStatusHandlers(StringBuilder sb, string indent, ErrorHandlingOptions errorHandling)
        {
            var statusHandlers = errorHandling.GetStatusHandlers();
            if (statusHandlers == null || statusHandlers.Count == 0)
            {
                return;
            }

            var errorStatuses = new List<int>();
            var successStatuses = new List<int>();

            foreach (var statusHandler in statusHandlers)
            {
                if (statusHandler.Value == StatusAction.Throw)
                {
                    errorStatuses.Add(statusHandler.Key);
                }
                else if (statusHandler.Value == StatusAction.Ignore)
                {
                    successStatuses.Add(statusHandler.Key);
                }
            }

            // Generate onStatus for success status codes
            if (successStatuses.Count > 0)
            {
                var successCondition = string.Join(" || ", successStatuses.Select(code => $"status.value() == {code}"));
                // The empty handler marks these statuses as handled, so RestClient does not raise
                // its default error for them.
                sb.AppendLine($"{indent}.onStatus(status -> {successCondition}, (req, resp) -> {{ }})");
            }

            // Generate onStatus for error status codes
            if (errorStatuses.Count > 0)
            {
                var errorCondition = string.Join(" || ", errorStatuses.Select(code => $"status.value() == {code}"));
                sb.AppendLine($"{indent}.onStatus(status -> {errorCondition}, (req, resp) -> {{");
                // The thrown exception carries only the status code of the response.
                sb.AppendLine($"{indent}    throw new org.springframework.web.client.HttpClientErrorException(resp.getStatusCode());");
                sb.AppendLine($"{indent}}})");
            }
        }

        /// <summary>
        /// Opens a for loop over MaxAttempts attempts with a try block inside; AppendRetryLoopEnd
        /// must close both at the same indent.
        /// </summary>
        private static void AppendRetryLoopStart(StringBuilder sb, string indent, RetryOptions retryPolicy)
        {
            sb.AppendLine($"{indent}for (int attempt = 0; attempt < {retryPolicy.MaxAttempts}; attempt++) {{");
            sb.AppendLine($"{indent}    try {{");
        }

        /// <summary>
        /// Closes the try with a catch for HttpStatusCodeException. The catch sleeps and continues
        /// when the status is in RetryStatusCodes and attempts remain, and rethrows otherwise.
        /// </summary>
        private static void AppendRetryLoopEnd(StringBuilder sb, string indent, RetryOptions retryPolicy, bool isVoidReturn)
        {
            var statusConditions = string.Join(" || ",
                retryPolicy.RetryStatusCodes.Select(code => $"e.getStatusCode().value() == {code}"));

            sb.AppendLine($"{indent}    }} catch (org.springframework.web.client.HttpStatusCodeException e) {{");
            // With MaxAttempts 3 the check passes on attempts 0 and 1, so the third failure is
            // rethrown.
            sb.AppendLine($"{indent}        if (({statusConditions}) && attempt < {retryPolicy.MaxAttempts - 1}) {{");

            sb.AppendLine($"{indent}            try {{");
            // Exponential backoff in milliseconds: BaseDelaySeconds 0.5 gives 500, 1000 and 2000
            // for attempts 0, 1 and 2. InvariantCulture keeps the decimal point a dot in the Java
            // literal.
            sb.AppendLine($"{indent}                Thread.sleep((long)({retryPolicy.BaseDelaySeconds.ToString(CultureInfo.InvariantCulture)} * Math.pow(2, attempt) * 1000));");
            sb.AppendLine($"{indent}            }} catch (InterruptedException ie) {{");
            // Restores the thread's interrupt flag before wrapping the InterruptedException, so
            // the interruption stays visible to callers.
            sb.AppendLine($"{indent}                Thread.currentThread().interrupt();");
            sb.AppendLine($"{indent}                throw new RuntimeException(ie);");
            sb.AppendLine($"{indent}            }}");

            sb.AppendLine($"{indent}            continue;");
            sb.AppendLine($"{indent}        }}");
            sb.AppendLine($"{indent}        throw e;");
            sb.AppendLine($"{indent}    }}");

            // A non-void chain returns from inside the try, so only the void case needs break to
            // leave the loop after success.
            if (isVoidReturn)
            {
                sb.AppendLine($"{indent}    break;");
            }

            sb.AppendLine($"{indent}}}");

            // Gives the non-void Java method a statement after the loop, because the Java compiler
            // cannot prove the loop always returns.
            if (!isVoidReturn)
            {
                sb.AppendLine($"{indent}throw new RuntimeException(\"Max retry attempts exceeded\");");
            }
        }

        /// <summary>
        /// Chooses among three forms: a plain literal path, the path with positional URI variables
        /// when only path parameters exist, or a uriBuilder lambda when query parameters exist. For
        /// /users/{id} with path parameter id and optional query parameter limit, it writes the
        /// lambda with .path("/users/{id}"), .queryParamIfPresent("limit",
        /// Optional.ofNullable(limit)) and .build(id)).
        /// </summary>
        private string BuildUriSection(ApiOperation operation, string indent)
        {
            var sb = new StringBuilder();
            var pathParams = operation.GetParameters().Where(p => p.GetLocation() == ParameterLocation.Path).ToList();
            var queryParams = operation.GetParameters().Where(p => p.GetLocation() == ParameterLocation.Query).ToList();
            // A missing path falls back to "/".
            var finalPath = operation.GetPath() ?? "/";

            if (queryParams.Count == 0 && pathParams.Count == 0)
            {
                sb.AppendLine($"{indent}.uri(\"{finalPath}\")");
            }
            else if (queryParams.Count == 0)
            {
                // Values fill the path placeholders by position, so they follow the operation's
                // parameter order.
                var pathParamsArg = string.Join(", ", pathParams.Select(p => p.VariableName ?? GetValueAccessorExpression(p.Name)));
                sb.AppendLine($"{indent}.uri(\"{finalPath}\", {pathParamsArg})");
            }
            else
            {
                sb.AppendLine($"{indent}.uri(uriBuilder -> uriBuilder");
                sb.AppendLine($"{indent}    .path(\"{finalPath}\")");

                foreach (var param in queryParams)
                {
                    var parameterName = param.VariableName ?? GetValueAccessorExpression(param.Name);
                    if (param.IsRequired())
                    {
                        sb.AppendLine($"{indent}    .queryParam(\"{param.Name}\", {parameterName})");
                    }
                    else
                    {
                        // An optional query parameter is left out of the URI when its value is
                        // null.
                        sb.AppendLine($"{indent}    .queryParamIfPresent(\"{param.Name}\", Optional.ofNullable({parameterName}))");
                    }
                }

                if (pathParams.Count > 0)
                {
                    var pathParamNames = string.Join(", ", pathParams.Select(p => p.VariableName ?? GetValueAccessorExpression(p.Name)));
                    sb.AppendLine($"{indent}    .build({pathParamNames}))");
                }
                else
                {
                    sb.AppendLine($"{indent}    .build())");
                }
            }

            return sb.ToString();
        }

        private string BuildResponseSection(ApiOperation operation, string returnType, string indent)
        {
            // A void return discards any response body through toBodilessEntity().
            if (returnType == "void")
            {
                return $"{indent}.toBodilessEntity();\n";
            }

            return $"{indent}.body(new ParameterizedTypeReference<$returnType>() {{}});\n";
        }

        /// <summary>
        /// Turns a header name into a camelCase Java identifier. A leading X- in any case is
        /// dropped, the rest is split on dashes, the first segment gets a lower-case first letter
        /// and later ones an upper-case first letter. X-Request-Id gives requestId, and
        /// Content-Type gives contentType. Every segment must be non-empty, since the first
        /// character of each one is indexed.
        /// </summary>
        internal static string ToHeaderVariableName(string headerName)
        {
            var variableName = headerName;

            if (variableName.StartsWith("X-", StringComparison.OrdinalIgnoreCase))
            {
                variableName = variableName.Substring(2);
            }

            var parts = variableName.Split('-');
            var sb = new StringBuilder();
            sb.Append(char.ToLowerInvariant(parts[0][0]));
            sb.Append(parts[0].Substring(1));
            foreach (var part in parts.Skip(1))
            {
                sb.Append(char.ToUpperInvariant(part[0]));
                sb.Append(part.Substring(1));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Null or empty names come back unchanged. Otherwise bracket parts are merged in and the
        /// first letter is lower-cased, so Filter[status] gives filterStatus.
        /// </summary>
        internal static string GetValueAccessorExpression(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            name = GetSanitizedName(name);
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }

        /// <summary>
        /// Folds bracketed parts into the surrounding name: page[size] gives pageSize and ids[]
        /// gives ids. Names without '[' are returned as they are.
        /// </summary>
        private static string GetSanitizedName(string name)
        {
            if (!name.Contains('['))
            {
                return name;
            }

            var sanitized = new StringBuilder();
            int i = 0;

            while (i < name.Length)
            {
                if (name[i] == '[')
                {
                    int closingBracket = name.IndexOf(']', i);
                    // A '[' with no ']' after it gives -1 here, which matches neither branch, so
                    // the '[' itself is copied.
                    if (closingBracket > i + 1)
                    {
                        string arrayElementName = name.Substring(i + 1, closingBracket - i - 1);

                        if (!string.IsNullOrEmpty(arrayElementName))
                        {
                            sanitized.Append(char.ToUpperInvariant(arrayElementName[0]));
                            if (arrayElementName.Length > 1)
                            {
                                sanitized.Append(arrayElementName.Substring(1));
                            }
                        }

                        i = closingBracket + 1;
                        continue;
                    }
                    else if (closingBracket == i + 1)
                    {
                        i = closingBracket + 1;
                        continue;
                    }
                }

                // Stray ']' characters are dropped.
                if (name[i] != ']')
                {
                    sanitized.Append(name[i]);
                }
                i++;
            }

            return sanitized.ToString();
        }
    }
}
