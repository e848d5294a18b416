/*
 * Adds a settable UseDatabaseCopy flag and a read-only HasRebex flag to IDbProvider.
 */
namespace Selmerel.Core
{
	public partial interface IDbProvider
	{
		bool UseDatabaseCopy { get; set; }
		bool HasRebex { get; }
	}
}
