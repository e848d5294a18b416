/*
 * Holds the inputs for a change-capture trigger: connection info, the watched data table, the
 * change table and the change types to capture, which default to all.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	public class CdcTriggerOptions
	{
		public ChangeTypes ChangeTypes { get; set; } = ChangeTypes.All;

		public CdcTriggerOptions()
		{
		}

		public CdcTriggerOptions(DataflowItemDataEventDbTableCdc cdc)
		{
			DbInfo = cdc.DbInfo;
			DataTable = cdc.DataTableInfo;

			var layout = (DbLayout)cdc.Layout;
			// The change table is built from the item's layout under its CdcTableInfo name.
			CdcTable = layout.CreateTable(cdc.CdcTableInfo);

			ChangeTypes = cdc.ChangeTypes;
		}

		public Table CdcTable { get; set; }

		public DatabaseInfo DbInfo { get; set; }

		public TableInfo DataTable { get; set; }
	}
}
