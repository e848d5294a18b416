/*
 * Id generator whose provider uses the table's auto-increment column and is obtained from the
 * database's provider.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	internal class DbIdGeneratorIdentity : DbIdGenerator
	{
		public DbIdGeneratorIdentity(DatabaseInfo dbInfo, TableInfo tableInfo, bool resetOnTerminate) : base(dbInfo, tableInfo, resetOnTerminate)
		{
		}

		protected override IDbIdProvider CreateIdProvider()
		{
			return DbInfo.GetProvider().CreateIdProviderAutoIncrement(DbInfo, TableInfo);
		}
	}
}
