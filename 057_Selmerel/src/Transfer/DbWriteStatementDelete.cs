/*
 * Builds a keyed DELETE for the target table: the statement text carries the key WHERE clause, and
 * each record fills the where parameters that apply to the Delete write port.
 */
using Selmerel.Transfer.Dataflow;
using System.Data;
using System.Text;

namespace Selmerel.Transfer
{
	internal class DbWriteStatementDelete : DbStatement
	{
		public DbWriteStatementDelete(CommandSetBase commandSet) : base(commandSet, true)
		{ }

		public override void Build(IDbCommand command)
		{
			StringBuilder sb = new StringBuilder("DELETE FROM " + TableNameForSql);
			BuildKeyWhere(sb, command);

			command.CommandText = sb.ToString();
		}

		public override void SetParameters(IDbCommand command, RecordObject record)
		{
			SetWhereParameters(command, record, WritePorts.Delete);
		}
	}
}
