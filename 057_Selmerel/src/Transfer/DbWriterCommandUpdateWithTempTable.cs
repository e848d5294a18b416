/*
 * Temp-table command that stages full rows in UPDSYNC and, at completion, runs update-only SQL:
 * either a merge for update or a single UPDATE. Each staged record is marked Updated under the
 * shared lock.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	internal class DbWriterCommandUpdateWithTempTable : DbWriterCommandWithTempTable
	{
		public DbWriterCommandUpdateWithTempTable(CommandSetBase commandSet) : base(commandSet)
		{
			_TempTableName = "UPDSYNC";
			_KeysOnly = false;
			DoRaiseWriteCompleted = true;
		}

		protected override void RecordAdded(RecordObject record)
		{
			lock (_Locker)
			{
				base.RecordAdded(record);
				record.DatabaseAction = DatabaseAction.Updated;
			}
		}

		protected override string[] GetSql()
		{
			return GetSql(true);
		}
	}
}
