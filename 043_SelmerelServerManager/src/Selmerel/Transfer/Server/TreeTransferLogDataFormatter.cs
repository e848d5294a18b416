using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Transfer.Log;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Tree records are not spread into columns: each row keeps a "View Details" link and a hidden
	/// key into LogItemsDictionary. The log control reads the link text at column 3 and the key at
	/// column 4 of the clicked row.
	/// </summary>
	public class TreeTransferLogDataFormatter : TransferLogDataFormatter
	{
		public Dictionary<int, LogItemRecord> LogItemsDictionary { get; } = new Dictionary<int, LogItemRecord>();

		protected int _LogItemCount;

		protected override DataTable GetSourceTable(MetaObject layout, string tableName)
		{
			var tbl = new DataTable(tableName);

			var sourceIdColumn = tbl.Columns.Add(SourceId, typeof(long));
			tbl.Columns.Add(RecordIndex, typeof(int));
			tbl.Columns.Add(Status).Caption = Strings.Status;
			tbl.Columns.Add(ViewDetails).Caption = Strings.ViewDetails;
			tbl.Columns.Add(LogItemIdentifier).ColumnMapping = System.Data.MappingType.Hidden;

			tbl.PrimaryKey = new DataColumn[] { sourceIdColumn };
			return tbl;
		}

		protected override DataTable GetDestinationTable(MetaObject layout, string tableName, string destinationType)
		{
			var tbl = new DataTable(tableName);

			var destinationIdColumn = tbl.Columns.Add(DestinationId, typeof(long));
			tbl.Columns.Add(SourceId, typeof(long));
			tbl.Columns.Add(Status).Caption = Strings.Status;
			if (destinationType == "Database")
			{
				tbl.Columns.Add(DbAction).Caption = Strings.DatabaseAction;
			}

			tbl.Columns.Add(ViewDetails).Caption = Strings.ViewDetails;
			tbl.Columns.Add(LogItemIdentifier).ColumnMapping = System.Data.MappingType.Hidden;

			tbl.PrimaryKey = new DataColumn[] { destinationIdColumn };
			return tbl;
		}

		protected override void AddRecordFields(MetaObject layout, LogItemRecord record, DataRow row)
		{
			_LogItemCount++;
			LogItemsDictionary.Add(_LogItemCount, record);
			row[LogItemIdentifier] = _LogItemCount;
			if (row.Table.Columns.Contains(RecordIndex))
			{
				row[RecordIndex] = record.RecordIndex;
			}
		}

		protected override void AddMoreSourceValues(DataRow row, LogItemRecord source)
		{
			row[ViewDetails] = Strings.ViewRecord;
		}

		protected override void AddMoreDestinationValues(DataRow row, LogItemRecord destination)
		{
			base.AddMoreDestinationValues(row, destination);
			row[ViewDetails] = Strings.ViewRecord;
		}
	}
}
