/*
 * Reads a SQL Server table's identity with IDENT_CURRENT and reseeds it to the last claimed number
 * with DBCC CHECKIDENT; the table name goes through the provider's name formatting.
 */
using Selmerel.Core;

namespace Selmerel.Database
{
	internal class DbIdProviderIdentitySqlServer : DbIdProviderIdentity
	{
		public DbIdProviderIdentitySqlServer(DatabaseInfo dbInfo, TableInfo tableInfo, string columnName) : base(dbInfo, tableInfo, columnName)
		{
		}

		protected override string CommandTextGetCurrentValue
		{
			get { return @"SELECT IDENT_CURRENT('" + Provider.BuildTableName(TableOrSequence) + @"')"; }
		}

		protected override string CommandTextSetCurrentValue(long number)
		{
			return $"DBCC CHECKIDENT ('{Provider.BuildTableName(TableOrSequence)}', RESEED, {number});";
		}
	}
}
