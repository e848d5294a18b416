/*
 * Stages full rows in UPSERT and applies them as an upsert: either one merge, or an update
 * followed by an insert.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	internal class DbWriterCommandUpsertWithTempTable : DbWriterCommandWithTempTable
	{
		public DbWriterCommandUpsertWithTempTable(CommandSetBase commandSet) : base(commandSet)
		{
			_TempTableName = "UPSERT";
			_KeysOnly = false;
		}

		protected override string[] GetSql()
		{
			return GetSql(false);
		}
	}
}
