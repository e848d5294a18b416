/*
 * Binds PackageInstall to the "Packages" persistence names and supplies the blank instance the
 * base persister creates objects from.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
	public class PackageInstallPersister : ObjectPersister<PackageInstall>
	{
		public PackageInstallPersister()
			: base("Packages", "Packages")
		{
		}

		protected override PackageInstall CreateObject(CPTopObject cpo)
		{
			return new PackageInstall();
		}

	}
}
