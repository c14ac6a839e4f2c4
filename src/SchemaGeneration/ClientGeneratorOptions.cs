using System.Collections.Generic;
using App.Setup;

namespace SchemaGeneration
{
    /// <summary>
    /// Generator switches and settings for the client. Validation, status handling, body accept and
    /// retry default to on. Trace defaults to off.
    /// </summary>
    internal class ClientGeneratorOptions : ClientOptionsBase
    {
        private bool _enableValidation = true;
        private bool _enableStatusHandling = true;
        private bool _enableBodyAccept = true;
        private bool _enableTrace;
        private bool _enableRetry = true;
        private TimeoutOptions? _operationSettings;
        private ErrorHandlingOptions? _responseHandlers;
        private RetryOptions? _retryPolicy;
        private string? _bearerToken;
        private string? _basicAuth;
        private string? _clientCertificate;
        private string? _requestPrefix;

        public bool GetEnableValidation()
        {
            return _enableValidation;
        }

        public void SetEnableValidation(bool value)
        {
            _enableValidation = value;
        }

        public bool GetEnableStatusHandling()
        {
            return _enableStatusHandling;
        }

        public void SetEnableStatusHandling(bool value)
        {
            _enableStatusHandling = value;
        }

        public bool GetEnableBodyAccept()
        {
            return _enableBodyAccept;
        }

        public void SetEnableBodyAccept(bool value)
        {
            _enableBodyAccept = value;
        }

        public bool GetEnableTrace()
        {
            return _enableTrace;
        }

        public void SetEnableTrace(bool value)
        {
            _enableTrace = value;
        }

        public bool GetEnableRetry()
        {
            return _enableRetry;
        }

        public void SetEnableRetry(bool value)
        {
            _enableRetry = value;
        }

        /// <summary>
        /// This is a property key rather than a URL, and it is used unless it is replaced.
        /// </summary>
        public string BaseUrl { get; set; } = "api.base-url";

        public TimeoutOptions? GetOperationSettings()
        {
            return _operationSettings;
        }

        public void SetOperationSettings(TimeoutOptions? value)
        {
            _operationSettings = value;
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
        /// When this stays "Authorization", the generated bearer header gets a "Bearer " prefix.
        /// Any other name sends the raw token instead.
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

        public string? GetClientCertificate()
        {
            return _clientCertificate;
        }

        public void SetClientCertificate(string? value)
        {
            _clientCertificate = value;
        }

        /// <summary>
        /// Each key becomes a literal header name. Its value expression comes from
        /// ToHeaderVariableName(key), not from the dictionary value.
        /// </summary>
        public Dictionary<string, string>? ExtraHeaders { get; set; }

        public string? GetRequestPrefix()
        {
            return _requestPrefix;
        }

        public void SetRequestPrefix(string? value)
        {
            _requestPrefix = value;
        }
    }
}
