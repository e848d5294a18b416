/*
 * Chooses the insert statement builder by the target's SQL provider: DB2 gets its own, Oracle and
 * OracleDirect share the Oracle one, and every other provider gets the base builder.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	internal class DbWriteStatementInsertFactory
	{
		public static DbWriteStatementInsert Create(CommandSetBase commandSet)
		{
			var provider = commandSet.Options.DbInfo.GetProvider();
			switch (provider.SqlProvider)
			{
				case DataProviderType.DB2:
					return new DbWriteStatementInsertDB2(commandSet);
				case DataProviderType.Oracle:
				case DataProviderType.OracleDirect:
					return new DbWriteStatementInsertOracle(commandSet);
				default:
					return new DbWriteStatementInsert(commandSet);
			}
		}
	}
}
