/*
 * Configures an ODBC provider as read-only, uses now() for current-date SQL, and turns off
 * synchronization and parallel writes.
 */
using System.Collections.Concurrent;
using System.Data.Common;
using System.Data.Odbc;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database
{
	public class DatadirectOdbcDbProviderBase : OdbcDbProviderBase
	{
		public DatadirectOdbcDbProviderBase(IDbProviderDriver driver) : base(driver)
		{
			CanRead = true;
			CanWrite = false;
			CurrentDateSql = "SELECT now() ";
			CurrentDateFunction = "now()";
			SupportsSynchronization = false;
			SupportsParallelWrites = false;
		}
	}
}
