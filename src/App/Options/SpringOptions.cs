/*
 * Adds Spring client flags to ClientGeneratorOptions through plain getters and setters. By default
 * RestClient is on, WebClient is off and constructor injection is on; each setter changes only its
 * own flag.
 */
using SchemaGeneration;

namespace App.Options
{
	internal class SpringOptions : ClientGeneratorOptions
	{
		private bool restClient = true;
		private bool webClient;
		private bool constructorInjection = true;

		public bool GetRestClient()
		{
			return restClient;
		}

		public void SetRestClient(bool value)
		{
			restClient = value;
		}

		public bool GetWebClient()
		{
			return webClient;
		}

		public void SetWebClient(bool value)
		{
			webClient = value;
		}

		public bool GetConstructorInjection()
		{
			return constructorInjection;
		}

		public void SetConstructorInjection(bool value)
		{
			constructorInjection = value;
		}
	}
}
