using System.Data;
using Selmerel.Core;
using Selmerel.Transfer.Log;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Aggregate log: one record table and its messages. The destination view lists the destination
	/// records; the source view lists the source records each destination was built from, with the
	/// destination's id beside them. The log control always passes a LogFilter here.
	/// </summary>
	public class AggregateLogDataFormatter : TreeTransferLogDataFormatter
	{
		private const string RECORDS = "Records";

		private bool IsSource => Filter != null && Filter.IsSource;

		protected override DataSet InitDataSet(MetaObject sourceLayout, MetaObject destLayout, string destinationType)
		{
			var ds = new DataSet("LogDataSet");

			var tbl = new DataTable(RECORDS);
			tbl.Columns.Add(SourceId, typeof(long));
			tbl.Columns.Add(DestinationId, typeof(long));
			tbl.Columns.Add(Status).Caption = Strings.Status;
			tbl.Columns.Add(ViewDetails).Caption = Strings.ViewDetails;
			tbl.Columns.Add(LogItemIdentifier).ColumnMapping = System.Data.MappingType.Hidden;
			ds.Tables.Add(tbl);
			ds.Tables.Add(GetMessageTable(MESSAGES));

			AddRelationships(ds);
			return ds;
		}

		protected override void AddRelationships(DataSet dataSet)
		{
			var key = IsSource ? SourceId : DestinationId;
			dataSet.Relations.Add(new DataRelation("RecordMessage",
				dataSet.Tables[RECORDS].Columns[key],
				dataSet.Tables[MESSAGES].Columns[key], false));
		}

		protected override void AddRecord(DataSet dataSet, TransferLogItem item,
			MetaObject sourceLayout, MetaObject destinationLayout)
		{
			var status = GetStatus(item);

			foreach (LogItemRecord destination in item.DestinationRecords)
			{
				var destinationId = ++_LastDestinationId;

				if (!IsSource)
				{
					AddRow(dataSet, null, destinationId, status, destinationLayout, destination);
					foreach (LogMessageInfo message in destination.Messages)
					{
						AddMessage(dataSet.Tables[MESSAGES], null, destinationId, message);
					}
					continue;
				}

				foreach (LogItemRecord source in destination.SourceRecords)
				{
					var sourceId = ++_LastSourceId;
					AddRow(dataSet, sourceId, destinationId, status, sourceLayout, source);
					foreach (LogMessageInfo message in source.Messages)
					{
						AddMessage(dataSet.Tables[MESSAGES], sourceId, destinationId, message);
					}
				}
			}
		}

		private void AddRow(DataSet dataSet, long? sourceId, long destinationId, string status,
			MetaObject layout, LogItemRecord record)
		{
			var row = dataSet.Tables[RECORDS].NewRow();
			if (sourceId.HasValue)
			{
				row[SourceId] = sourceId.Value;
			}
			row[DestinationId] = destinationId;
			row[Status] = status;
			AddRecordFields(layout, record, row);
			row[ViewDetails] = Strings.ViewRecord;
			dataSet.Tables[RECORDS].Rows.Add(row);
		}
	}
}
