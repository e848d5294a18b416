/*
 * Declares an Informix provider that relies entirely on its DataDirect ODBC base, and a connection
 * string builder that throws NotSupportedException.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Database
{
	public class InformixConnectionStringBuilder : ConnectionStringBuilder
	{
		protected override string BuildString(DatabaseInfo info)
		{
			throw new NotSupportedException();
		}
	}

	public class InformixDbProvider : DatadirectOdbcDbProviderBase
	{
		public InformixDbProvider(IDbProviderDriver driver) : base(driver)
		{
		}
    }
}
