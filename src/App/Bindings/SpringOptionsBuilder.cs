using System;
using System.Collections.Generic;
using App.Options;
using App.Setup;
using EvteNia.Core.Options.Fluent;
using EvteNia.Http.Shared.Options.Fluent;
using EvteNia.Http.Shared.Options.Fluent.Capabilities;
using EvteNia.Java.Http.Shared.Options.Fluent;
using EvteNia.Java.OpenApi.Spring.Options.Fluent;

namespace App.Bindings
{
	/// <summary>
	/// Internal implementation of IJavaSpringOptionsBuilder that stores configuration values in the options object.
	/// </summary>
	internal class SpringOptionsBuilder :
		IJavaSpringOptionsBuilder,
		ISupportsErrorHandling<IJavaSpringOptionsBuilder>,
		ISupportsTimeout<IJavaSpringOptionsBuilder>,
		ISupportsBaseUrlEnvVar<IJavaSpringOptionsBuilder>,
		ISupportsBearerAuth<IJavaSpringOptionsBuilder>,
		ISupportsBasicAuth<IJavaSpringOptionsBuilder>,
		ISupportsRetries<IJavaSpringOptionsBuilder>,
		ISupportsCustomHeaders<IJavaSpringOptionsBuilder>
	{
		private readonly SpringOptions options;

		internal SpringOptionsBuilder(SpringOptions options)
		{
			this.options = options ?? throw new ArgumentNullException(nameof(options));
		}

		/// <summary>
		/// Generate clients using Spring RestClient.
		/// </summary>
		public IJavaSpringOptionsBuilder WithRestClient()
		{
			// RestClient and WebClient are kept mutually exclusive; the most recent call wins.
			options.SetRestClient(true);
			options.SetWebClient(false);
			return this;
		}

		/// <summary>
		/// Generate clients using Spring WebClient.
		/// </summary>
		public IJavaSpringOptionsBuilder WithWebClient()
		{
			options.SetWebClient(true);
			options.SetRestClient(false);
			return this;
		}

		/// <summary>
		/// Add @Component annotations for dependency injection.
		/// </summary>
		public IJavaSpringOptionsBuilder WithComponentAnnotation()
		{
			// This only sets the component-annotation flag.
			options.SetEnableComponentAnnotation(true);
			return this;
		}

		/// <summary>
		/// Configure base URL configuration property name.
		/// </summary>
		public IJavaSpringOptionsBuilder WithBaseUrlProperty(string propertyName)
		{
			// A later call replaces the previous property name.
			options.BaseUrl = propertyName;
			return this;
		}

		/// <summary>
		/// Enable constructor injection.
		/// </summary>
		public IJavaSpringOptionsBuilder WithConstructorInjection()
		{
			options.SetConstructorInjection(true);
			return this;
		}

		/// <summary>
		/// Generate JavaDoc comments from OpenAPI descriptions.
		/// </summary>
		public IJavaSpringOptionsBuilder WithDocumentation()
		{
			// This sets the documentation flag.
			options.SetEnableDocumentation(true);
			return this;
		}

		/// <summary>
		/// Configure client timeout in seconds.
		/// </summary>
		public IJavaSpringOptionsBuilder WithTimeout(double seconds)
		{
			// Replaces any earlier timeout settings, including split timeouts.
			options.SetTimeouts(new TimeoutOptions { Seconds = seconds });
			return this;
		}

		/// <summary>
		/// Configure split client timeouts in seconds. Each phase is set independently.
		/// </summary>
		public IJavaSpringOptionsBuilder WithTimeout(double? connect, double? read, double? write = null, double? pool = null)
		{
			// Phases left null are unset; a later single-value WithTimeout replaces this whole
			// object.
			options.SetTimeouts(new TimeoutOptions { Connect = connect, Read = read, Write = write, Pool = pool });
			return this;
		}

		/// <summary>
		/// Enable error handling with the default mode.
		/// </summary>
		public IJavaSpringOptionsBuilder WithErrorHandling()
		{
			var errorHandling = new ErrorHandlingOptions
			{
				Mode = ErrorHandlingMode.Standard
			};
			// The standard mode maps 404 to an empty result, as ISupportsErrorHandling documents.
			errorHandling.GetStatusHandlers()[404] = StatusAction.Ignore;
			options.SetResponseHandlers(errorHandling);
			return this;
		}

		/// <summary>
		/// Enable error handling with configuration callback.
		/// </summary>
		public IJavaSpringOptionsBuilder WithErrorHandling(Action<IErrorHandlingBuilder> configure)
		{
			var builder = new ErrorHandlingBuilder();
			// The callback must not be null; the settings it builds replace any earlier
			// error-handling configuration.
			configure(builder);
			options.SetResponseHandlers(builder.Build());
			return this;
		}

		/// <summary>
		/// Add base URL environment variable configuration.
		/// </summary>
		public IJavaSpringOptionsBuilder WithBaseUrlEnvVar(string envVarName = "API_BASE_URL")
		{
			options.SetBaseUrlEnvVar(envVarName);
			return this;
		}

		/// <summary>
		/// Add bearer token authentication with optional environment variable name (defaults to "API_TOKEN").
		/// </summary>
		public IJavaSpringOptionsBuilder WithBearerAuth(string envVarName = "API_TOKEN")
		{
			options.SetBearerToken(envVarName);
			return this;
		}

		/// <summary>
		/// Add bearer token authentication with custom environment variable name.
		/// </summary>
		public IJavaSpringOptionsBuilder WithBearerAuth(string envVarName, string authScheme)
		{
			options.SetBearerToken(envVarName);
			// The authScheme argument is stored as the auth header name.
			options.AuthHeaderName = authScheme;
			return this;
		}

		/// <summary>
		/// Add basic authentication with optional environment variable names (defaults to "API_USERNAME" and "API_PASSWORD").
		/// </summary>
		public IJavaSpringOptionsBuilder WithBasicAuth(string usernameEnvVar = "API_USERNAME", string passwordEnvVar = "API_PASSWORD")
		{
			// The username variable goes to SetBasicAuth and the password variable to
			// SetBasicAuthPassword.
			options.SetBasicAuth(usernameEnvVar);
			options.SetBasicAuthPassword(passwordEnvVar);
			return this;
		}

		/// <summary>
		/// Enable retry logic with default configuration.
		/// </summary>
		public IJavaSpringOptionsBuilder WithRetries()
		{
			// Keeps the RetryOptions defaults and replaces any earlier retry policy.
			options.SetRetryPolicy(new RetryOptions());
			return this;
		}

		/// <summary>
		/// Enable retry logic with a maximum number of attempts.
		/// </summary>
		public IJavaSpringOptionsBuilder WithRetries(int maxAttempts)
		{
			options.SetRetryPolicy(new RetryOptions { MaxAttempts = maxAttempts });
			return this;
		}

		/// <summary>
		/// Enable retry logic with custom settings.
		/// </summary>
		public IJavaSpringOptionsBuilder WithRetries(int maxAttempts, double baseDelaySeconds, double maxDelaySeconds, params int[] retryStatusCodes)
		{
			options.SetRetryPolicy(new RetryOptions
			{
				MaxAttempts = maxAttempts,
				BaseDelaySeconds = baseDelaySeconds,
				MaxDelaySeconds = maxDelaySeconds,
				RetryStatusCodes = retryStatusCodes.Length > 0
					? new List<int>(retryStatusCodes)
					: new List<int> { 429, 503 }
			});
			return this;
		}

		/// <summary>
		/// Add custom header with environment variable value.
		/// </summary>
		public IJavaSpringOptionsBuilder WithCustomHeader(string headerName, string envVarName)
		{
			// The dictionary is created on first use; a header added again keeps only its latest
			// variable name.
			if (options.ExtraHeaders == null)
			{
				options.ExtraHeaders = new Dictionary<string, string>();
			}
			options.ExtraHeaders[headerName] = envVarName;
			return this;
		}
	}
}
