/*
 * A delete statement whose text is only DELETE FROM and the table, with no key condition appended;
 * parameter filling is inherited unchanged.
 */
using System.Data;
using System.Text;

namespace Selmerel.Transfer
{
	internal class DbWriteStatementDeleteBulk : DbWriteStatementDelete
	{
		public DbWriteStatementDeleteBulk(CommandSetBase commandSet) : base(commandSet)
		{ }

		public override void Build(IDbCommand command)
		{
			StringBuilder sb = new StringBuilder("DELETE FROM " + TableNameForSql);
			command.CommandText = sb.ToString();
		}
	}
}
