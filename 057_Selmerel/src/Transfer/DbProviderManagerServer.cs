/*
 * A server-side provider manager that supplies the server loader and server runtime infos. Its
 * license manager comes from the context instance for the subdomain, and is null when no instance
 * exists.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class DbProviderManagerServer : DbProviderManagerFreeToUse
	{
		private readonly string Subdomain;

		protected override ILicenseManager LicenseManager => ((IHasLicenseManager)JaldaLinContext.GetInstance(Subdomain))?.LicenseManager;

		public DbProviderManagerServer(string subdomain)
		{
			Subdomain = subdomain;
		}

		protected override DbProviderManagerLoader CreateDbProviderLoader()
		{
			return new DbProviderManagerLoaderServer();
		}

		internal override DbProviderRuntimeInfo CreateRuntimeInfo(DbProviderInfo info)
		{
			return new DbProviderRuntimeInfoServer(info);
		}
	}
}
