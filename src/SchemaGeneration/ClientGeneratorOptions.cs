/*
 * Collects the settings that shape client code generation as fields behind get/set method pairs,
 * plus a few auto-properties. RestClientCodeGenerator reads the retry policy, response handlers,
 * bearer token, auth header name, basic auth and extra headers each time it writes a call, and
 * leaves out the matching fragment when a value is null or empty. ClientServiceRegistration
 * registers one instance, built with these defaults when none is passed.
 */
using System.Collections.Generic;
using App.Setup;

namespace SchemaGeneration
{
    /// <summary>
    /// Generator switches and settings for the client. Records, validation annotations, documentation
    /// and the component annotation default to on. Lombok defaults to off.
    /// </summary>
    internal class ClientGeneratorOptions : ClientOptionsBase
    {
        private bool _enableRecords = true;
        private bool _enableValidationAnnotations = true;
        private bool _enableDocumentation = true;
        private bool _enableLombok;
        private bool _enableComponentAnnotation = true;
        private TimeoutOptions? _timeouts;
        /// <summary>
        /// When null, the generated call gets no onStatus handlers.
        /// </summary>
        private ErrorHandlingOptions? _responseHandlers;
        /// <summary>
        /// The retry loop is generated only when this is non-null and its IsEnabled() returns true.
        /// </summary>
        private RetryOptions? _retryPolicy;
        /// <summary>
        /// Any non-empty value makes the generated call send an auth header built from the
        /// generated code's authToken variable; the token text itself is never written into the
        /// output.
        /// </summary>
        private string? _bearerToken;
        /// <summary>
        /// A non-empty value adds a Basic Authorization header that the generated code builds at
        /// run time from its username and password variables.
        /// </summary>
        private string? _basicAuth;
        private string? _basicAuthPassword;
        private string? _baseUrlEnvVar;

        public bool GetEnableRecords()
        {
            return _enableRecords;
        }

        public void SetEnableRecords(bool value)
        {
            _enableRecords = value;
        }

        public bool GetEnableValidationAnnotations()
        {
            return _enableValidationAnnotations;
        }

        public void SetEnableValidationAnnotations(bool value)
        {
            _enableValidationAnnotations = value;
        }

        public bool GetEnableDocumentation()
        {
            return _enableDocumentation;
        }

        public void SetEnableDocumentation(bool value)
        {
            _enableDocumentation = value;
        }

        public bool GetEnableLombok()
        {
            return _enableLombok;
        }

        public void SetEnableLombok(bool value)
        {
            _enableLombok = value;
        }

        public bool GetEnableComponentAnnotation()
        {
            return _enableComponentAnnotation;
        }

        public void SetEnableComponentAnnotation(bool value)
        {
            _enableComponentAnnotation = value;
        }

        public string BaseUrl { get; set; } = "api.base-url";

        public TimeoutOptions? GetTimeouts()
        {
            return _timeouts;
        }

        public void SetTimeouts(TimeoutOptions? value)
        {
            _timeouts = value;
        }

        public ErrorHandlingOptions? GetResponseHandlers()
        {
            return _responseHandlers;
        }

        public void SetResponseHandlers(ErrorHandlingOptions? value)
        {
            _responseHandlers = value;
        }

        public RetryOptions? GetRetryPolicy()
        {
            return _retryPolicy;
        }

        public void SetRetryPolicy(RetryOptions? value)
        {
            _retryPolicy = value;
        }

        public string? GetBearerToken()
        {
            return _bearerToken;
        }

        public void SetBearerToken(string? value)
        {
            _bearerToken = value;
        }

        /// <summary>
        /// Compared exactly with "Authorization": that name gets a "Bearer " prefixed value, while
        /// any other name, for example X-Api-Key, carries the bare authToken.
        /// </summary>
        public string AuthHeaderName { get; set; } = "Authorization";

        public string? GetBasicAuth()
        {
            return _basicAuth;
        }

        public void SetBasicAuth(string? value)
        {
            _basicAuth = value;
        }

        public string? GetBasicAuthPassword()
        {
            return _basicAuthPassword;
        }

        public void SetBasicAuthPassword(string? value)
        {
            _basicAuthPassword = value;
        }

        /// <summary>
        /// Each key becomes a literal header name. Its value expression comes from
        /// ToHeaderVariableName(key), not from the dictionary value.
        /// </summary>
        public Dictionary<string, string>? ExtraHeaders { get; set; }

        public string? GetBaseUrlEnvVar()
        {
            return _baseUrlEnvVar;
        }

        public void SetBaseUrlEnvVar(string? value)
        {
            _baseUrlEnvVar = value;
        }
    }
}
