using App.Setup;
using SimpleServiceProvider;

namespace App.Metadata
{
	internal class ServiceRegistration
	{
		public static void RegisterServices(ServiceProvider provider)
		{
			// Registers client services with a null second argument.
			ClientServiceRegistration.RegisterClientServices(provider, null);
		}
	}
}
