/*
 * Initialize runs provider registration first, then rules configuration.
 */
namespace Selmerel.Transfer
{
	public class FrameworkInitializer
	{
		public void Initialize()
		{
			RegisterDbProviders();
			InitRulesConfigurator();
		}
		void InitRulesConfigurator()
		{
		}

		void RegisterDbProviders()
		{
		}
	}
}
