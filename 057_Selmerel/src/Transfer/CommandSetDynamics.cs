/*
 * Picks the writer commands for Dynamics CRM targets: bulk variants when the bulk-insert option is
 * on, single-record Dynamics commands otherwise, and an OQL select in every case. Update and
 * delete commands are real only when the write strategy asks for them. Otherwise a null command
 * takes their place, so an insert-only strategy never builds update or delete machinery.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	internal class CommandSetDynamics : CommandSetBase
	{
		public CommandSetDynamics(DbWriterBase writer, DbWriteStrategyBase writeStrategy) : base(writer, writeStrategy)
		{ }

		public CommandSetDynamics(DbWriterBase writer, DbWriteStrategyBase writeStrategy, DbLayout layout) : base(writer, writeStrategy, layout)
		{ }

		protected override DbWriterCommandBase CreateInsertCommand()
		{
			if (Options.UseBulkInsert)
				return new DBWriterCommandBulkInsertDynamicsCrm(this);
			return new DbWriterCommandInsertDynamics(this);
		}

		protected override DbWriterCommandSelect CreateSelectCommand()
		{
			return new DbWriterCommandSelectOql(this);
		}

		protected override DbWriterCommandBase CreateUpdateCommand()
		{
			// For example, NeedsUpdate false gives DbWriterCommandNull whatever UseBulkInsert
			// says.
			if (WriteStrategy.NeedsUpdate)
			{
				if (Options.UseBulkInsert)
					return new DBWriterCommandBulkUpdateDynamicsCrm(this);

				return new DbWriterCommandUpdateDynamics(this);
			}
			else
				return new DbWriterCommandNull(this);
		}

		protected override DbWriterCommandBase CreateDeleteCommand()
		{
			if (WriteStrategy.NeedsDelete)
			{
				if (Options.UseBulkInsert)
					return new DBWriterCommandBulkDeleteDynamicsCrm(this);

				return new DbWriterCommandDeleteDynamics(this);
			}
			else
				return new DbWriterCommandNull(this);
		}
	}
}
