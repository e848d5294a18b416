/*
 * Declares a Greenplum provider that relies entirely on its DataDirect ODBC base, and a connection
 * string builder that throws NotSupportedException.
 */
using System;
using System.Data.Common;
using Selmerel.Core;

namespace Selmerel.Database
{
	public class GreenplumConnectionStringBuilder : ConnectionStringBuilder
	{
		protected override string BuildString(DatabaseInfo info)
		{
			throw new NotSupportedException();
		}
	}

	public class GreenplumDbProvider : DatadirectOdbcDbProviderBase
	{
		public GreenplumDbProvider(IDbProviderDriver driver) : base(driver)
		{
		}
    }
}
