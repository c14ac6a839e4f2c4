using App.Setup;
using SchemaGeneration;
using SimpleServiceProvider;

namespace App.Metadata
{
	internal class ServiceRegistration
	{
		/// <summary>
		/// Registers the client services with the caller's options, so the generators see them.
		/// </summary>
		public static void RegisterServices(ServiceProvider provider, ClientGeneratorOptions options)
		{
			ClientServiceRegistration.RegisterClientServices(provider, options);
		}
	}
}
