/*
 * Pushes down a staging table step, so the source rows are written into a staging table by SQL
 * before statements instead of flowing through the dataflow. PerformPushdown settles the table
 * name and resets the step's execution info. It adds a CREATE TABLE and an insert from the source
 * query to the pushed source's before statements, copies the preceding statements, removes the
 * pushed source and redirects the maps. PushdownStagingTableBuilder builds the CREATE TABLE from
 * the source action's layout, converted for its data provider.
 */
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	internal class PushdownProcessorStagingTable : PushdownProcessorDbDestBase
	{
        private readonly DataflowItemDataStagingTable Staging;
		public PushdownProcessorStagingTable(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context)
		{
			Staging = (DataflowItemDataStagingTable)chainItem.Action.ItemData;
		}

		protected override TableInfo TableInfo => Staging.TableInfo;

		protected override bool PerformPushdown()
		{
			// A null table info or a blank name gets a generated name from the prefix in DbInfo's
			// schema. The result is written back, so TableInfo returns it from then on.
			Staging.TableInfo = string.IsNullOrWhiteSpace(Staging.TableInfo?.Name) ? new TableInfo(TempTable.CreateTableName(Staging.TablePrefix), DbInfo.Schema) : Staging.TableInfo;
			Staging.PushdownExecutionInfo = new PushdownExecutionInfo();
			var insert = BuildInsert(Staging.TableInfo, _ => true);
			AddSourceQuery(insert);
			var info = PushedSource.GetPushdownInfo();
			// The create command is added before the insert in the same list, so the table exists
			// when the insert runs.
			info.BeforeStatements.Add(new PushdownStagingTableBuilder(ChainItem.Action, Staging.TableInfo).BuildStagingTable());
			info.BeforeStatements.Add(string.Format(Strings.InsertingDataIntoStagingTable, Staging.TableInfo.FullName), insert);
			CopyPrecedingPushdownStatements(Staging.PushdownExecutionInfo, PrecedingSource.GetPushdownInfo());
			RemoveAction(PushedSource.Name);
			RedirectRemainingInboundMapsToFollowingItem();
			Staging.PredecessorPushedDown = true;
			return true;
		}

		private void RedirectRemainingInboundMapsToFollowingItem()
		{
			// Once Staging table is pushed down and predecessor action is removed from the document, maps linking the predecessor to the destination need to be redirected to 
			// the staging table. This is because the maps remain within the document even after the Staging Table has been pushed down.
			var outboundMaps = Document.Maps.GetMapsBySource(item => item.TopStartNode == Staging.Name);
			// The incoming maps are copied to an array first, because maps are removed inside the
			// loop.
			Document.Maps.GetAllIncomingForAction(Staging.Name).ToArray().ForEach(map =>
			{
				// Outbound maps that start at this map's End are re-pointed to that End and the
				// incoming map is dropped. An incoming map with no such outbound maps stays.
				if (outboundMaps.TryGetValue(map.End, out var mp))
				{
					mp.ForEach(item =>
					{
						item.Start = map.End;
					});
					Document.Maps.Remove(map);
				}
			});
		}
	}

	public class PushdownStagingTableBuilder
	{
		private readonly DataflowItemDataWithLayout ItemData;
		private readonly TableInfo StagingTable;

		public PushdownStagingTableBuilder(FlowDocumentItemAction sourceAction, TableInfo stagingTable)
		{
			StagingTable = stagingTable;
			// The source action's item data must be a DataflowItemDataWithLayout, and
			// BuildStagingTable also needs it to implement IHasDbInfo, or the casts throw.
			ItemData = (DataflowItemDataWithLayout)sourceAction.ItemData;
		}

		public SqlCommandWithDescription BuildStagingTable()
		{
			var dbInfo = ((IHasDbInfo)ItemData).DbInfo;
			var layout = ItemData.Layout;
			var converter = new LayoutConverter();
			DbLayout dbLayout = converter.CreateDbLayout(layout, dbInfo.DataProvider);
			var table = dbLayout.CreateTable(StagingTable);

			// Every column is made nullable and not system generated, whatever the layout says.
			foreach (TableColumn column in table.Columns)
			{
				column.AllowsNull = true;
				column.IsSystemGenerated = false;
			}

			return new SqlCommandWithDescription { Command = new SqlCreateTable(table), Description = string.Format(Strings.CreatingStagingTableP0, StagingTable.FullName) };
		}
	}
}
