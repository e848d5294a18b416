/*
 * Database writer whose target table comes from each record. Referenced child 0 holds the table's
 * name, schema and database, and the record to write is looked for from child 1 on. When a record
 * names a different table than the one in use, the writer is closed, disposed and rebuilt against
 * it, so a run of records for the same table shares one writer. A blank schema or database is
 * taken from the current table; a blank name throws.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	internal class DbWriteProcessorMultipleTable : DbWriteProcessor
	{
		public DbWriteProcessorMultipleTable(DataflowRuntimeContext context, DataflowItemDataDestinationDatabase dest)
			: base(context, dest)
		{
			ReferencedNodeIndex = 1;
			CurrentTableInfo = null;
		}

		private TableInfo CurrentTableInfo { get; set; }

		public override void Process(IDataflowTask task)
		{
			if(task.Mapped.IsReferencedNull(0))
			{
				throw new TransferException(Selmerel.Localization.Localizable.Messages.TableInfoMustBeMapped.Text);
			}

			if(TableInfoIsDifferent(task.Mapped.GetReferenced(0), out TableInfo tableInfo))
			{
				// The layout's writer options are retargeted before the writer is rebuilt, so the
				// new writer picks up the table.
				RecreateWriter(tableInfo);
			}

			base.Process(task);
		}

		private void RecreateWriter(TableInfo tableInfo)
		{
			CurrentTableInfo = tableInfo;
			Dest.DbLayout.WriterOptions.TableInfo = tableInfo;
			if(!string.IsNullOrWhiteSpace(tableInfo.Database))
			{
				Dest.DbLayout.WriterOptions.DbInfo.Database = tableInfo.Database;
			}
			if(!string.IsNullOrWhiteSpace(tableInfo.Schema))
			{
				Dest.DbLayout.WriterOptions.DbInfo.TableSchema = Dest.DbLayout.WriterOptions.DbInfo.Schema = tableInfo.Schema;
			}

			// The old writer is closed and disposed before CreateWriter replaces it.
			Writer.Close();
			Writer.Dispose();
			CreateWriter();
		}

		private bool TableInfoIsDifferent(IDataObject mappedTableInfo, out TableInfo tableInfo)
		{
			tableInfo = new TableInfo(mappedTableInfo[0]?.ToString(), mappedTableInfo[1]?.ToString(),
					mappedTableInfo[2]?.ToString());

			// With no current table, the first record always rebuilds the writer.
			if(CurrentTableInfo == null)
				return true;
			if(string.IsNullOrWhiteSpace(tableInfo.Schema))
			{
				tableInfo.Schema = CurrentTableInfo.Schema;
			}
			if(string.IsNullOrWhiteSpace(tableInfo.Database))
			{
				tableInfo.Database = CurrentTableInfo.Database;
			}
			if(string.IsNullOrWhiteSpace(tableInfo.Name))
			{
				throw new TransferException(Selmerel.Localization.Localizable.Messages
						.MappedTableCannotBeNullOrEmpty.Text);
			}

			// Any difference after the blanks are filled in, for example a different schema only,
			// triggers a rebuild.
			return !CurrentTableInfo.Equals(tableInfo);
		}
	}
}
