using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Stages rows in a named, persistent table instead of a throwaway temp table, then replays
	/// them to following set processors at end of input.
	/// </summary>
	internal class StagingTableProcessor : SetProcessorWithTempTableBase
	{
		public StagingTableProcessor(DataflowRuntimeContext context, DataflowItemDataStagingTable stage) : base(context, stage)
		{
			Context = context;
			TempTableName = stage.TableInfo.Name;

			// Work out the table schema, depending on whether the layout & stage have them somewhere, or not.
			TableSchema = string.IsNullOrWhiteSpace(stage.TableInfo.Schema) ? DbInfo.Schema : stage.TableInfo.Schema;
			TableSchema = string.IsNullOrWhiteSpace(TableSchema) ? Provider.GetDefaultSchema(DbInfo) : TableSchema;

			if (TempTableName == null)
			{
				var tableName = stage.TableInfo?.Name ?? TempTable.CreateTableName(stage.TablePrefix);
				TempTableName = tableName;
			}

			// The layout's table info must point at the resolved name and schema so the DbReader
			// in EndOfInput reads the same table that was written.
			stage.DbLayout.DbInfo.TableInfo = new TableInfo(TempTableName, TableSchema);

			IsTempTable = false;

			// We need to use the table name exactly as the layout has it.
			CreateUniqueName = false;

			// Staging tables outlive the run by default, so OnClose leaves the table in place
			// unless this flag is set to true later.
			Stage.DeleteTableWhenDone = false;
		}

		private DataflowItemDataStagingTable Stage => (DataflowItemDataStagingTable) ItemData;
		protected TableInfo TableInfo => Stage.TableInfo;

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			base.EndOfInput(completedPrecedingActions, endOfInputComplete);

			// Nothing to stream when there is no outbound layout or no following set processor.
			if (Stage.OutboundMeta == null || (Context as DataflowRuntimeContext)?.ChainItem.FollowingSetProcessors.Count == 0)
			{
				return;
			}

			// Create a temp DbReader for our input datasource & stream rows into TaskCompleted.
			using var dbReader = new DbReader(Stage.DbLayout, Connection);
			// Reader errors are passed on as this processor's unhandled exceptions so the dataflow
			// sees them.
			dbReader.UnhandledException += (_, args) =>
			{
				RaiseUnhandledException(args);
			};

			dbReader.Initialize();
			foreach (RecordObject data in dbReader)
			{
				RaiseTaskCompleted(data, false);
			}
		}

		/// <summary>
		/// The table is dropped before the connection is closed because the drop needs that
		/// connection.
		/// </summary>
		protected override void OnClose()
		{
			if (Stage.DeleteTableWhenDone)
			{
				TempTable?.DropTable();
			}

			Connection?.Close();
			base.OnClose();
		}
	}
}
