/*
 * Opens a connection for a given usage, which defaults to None, and exposes the DatabaseInfo and
 * provider behind it.
 */
using System.Data;

namespace Selmerel.Core
{
	public interface ICreatesConnection
	{
		IDbConnection CreateAndOpenConnection(HostConnectionUsage usage = HostConnectionUsage.None);
		DatabaseInfo DbInfo { get; }
		IDbProvider Provider { get; }
	}
}
