using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Log;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Plain log: a source row per log item, its destination rows below it, and a message table
	/// under each. Band order in the grid: source, destination, destination messages, source
	/// messages; the id columns are hidden by the log control.
	/// </summary>
	public class TransferLogDataFormatter : BaseLogDataFormatter
	{
		protected const string SOURCE = "Source";
		protected const string DESTINATION = "Destination";
		protected const string MESSAGES = "Messages";
		protected const string SOURCE_MESSAGES = "SourceMessages";

		protected const string SourceId = "___SourceId___";
		protected const string DestinationId = "___DestinationId___";
		protected const string MessageId = "___MessageId___";
		protected const string LogItemIdentifier = "__LogItemIdentifier__";
		protected const string ViewDetails = "View Details";
		protected const string Status = "Status";
		protected const string DbAction = "DbAction";
		protected const string RecordIndex = "RecordIndex";
		protected const string MessageType = "Type";
		protected const string FieldName = "Field";
		protected const string Message = "Message";

		protected long _LastSourceId;
		protected long _LastDestinationId;
		protected long _LastMessageId;

		protected override DataSet InitDataSet(MetaObject sourceLayout, MetaObject destLayout, string destinationType)
		{
			var ds = new DataSet("LogDataSet");

			ds.Tables.Add(GetSourceTable(sourceLayout, SOURCE));
			ds.Tables.Add(GetDestinationTable(destLayout, DESTINATION, destinationType));
			ds.Tables.Add(GetMessageTable(MESSAGES));
			ds.Tables.Add(GetMessageTable(SOURCE_MESSAGES));

			AddRelationships(ds);
			return ds;
		}

		protected virtual DataTable GetSourceTable(MetaObject layout, string tableName)
		{
			var tbl = new DataTable(tableName);

			var sourceIdColumn = tbl.Columns.Add(SourceId, typeof(long));
			tbl.Columns.Add(Status).Caption = Strings.Status;
			AddFieldColumns(tbl, layout);

			tbl.PrimaryKey = new DataColumn[] { sourceIdColumn };
			return tbl;
		}

		protected virtual DataTable GetDestinationTable(MetaObject layout, string tableName, string destinationType)
		{
			var tbl = new DataTable(tableName);

			var destinationIdColumn = tbl.Columns.Add(DestinationId, typeof(long));
			tbl.Columns.Add(SourceId, typeof(long));
			tbl.Columns.Add(Status).Caption = Strings.Status;
			if (destinationType == "Database")
			{
				tbl.Columns.Add(DbAction).Caption = Strings.DatabaseAction;
			}
			AddFieldColumns(tbl, layout);

			tbl.PrimaryKey = new DataColumn[] { destinationIdColumn };
			return tbl;
		}

		private static void AddFieldColumns(DataTable tbl, MetaObject layout)
		{
			int position = 0;
			foreach (IMetaElement item in layout.Elements)
			{
				var col = new DataColumn(item.Name + "_" + position);
				col.Caption = item.Name;
				tbl.Columns.Add(col);
				position++;
			}
		}

		protected DataTable GetMessageTable(string tableName)
		{
			var tbl = new DataTable(tableName);

			tbl.Columns.Add(SourceId, typeof(long));
			tbl.Columns.Add(DestinationId, typeof(long));
			var messageIdColumn = tbl.Columns.Add(MessageId, typeof(long));
			tbl.Columns.Add(MessageType);
			tbl.Columns.Add(FieldName);
			tbl.Columns.Add(Message);

			tbl.PrimaryKey = new DataColumn[] { messageIdColumn };
			return tbl;
		}

		protected virtual void AddRelationships(DataSet dataSet)
		{
			dataSet.Relations.Add(new DataRelation("SourceDestination",
				dataSet.Tables[SOURCE].Columns[SourceId],
				dataSet.Tables[DESTINATION].Columns[SourceId], true));
			dataSet.Relations.Add(new DataRelation("DestinationMessage",
				dataSet.Tables[DESTINATION].Columns[DestinationId],
				dataSet.Tables[MESSAGES].Columns[DestinationId], true));
			dataSet.Relations.Add(new DataRelation("SourceMessage",
				dataSet.Tables[SOURCE].Columns[SourceId],
				dataSet.Tables[SOURCE_MESSAGES].Columns[SourceId], true));
		}

		/// <summary>
		/// The item's own source record is used when the log kept one, else the first source record
		/// of its first destination; with neither the source row holds only its status.
		/// </summary>
		protected override void AddRecord(DataSet dataSet, TransferLogItem item,
			MetaObject sourceLayout, MetaObject destinationLayout)
		{
			var status = GetStatus(item);
			var source = item.SourceRecords.FirstOrDefault()
			             ?? item.DestinationRecords.FirstOrDefault()?.SourceRecords.FirstOrDefault();

			var sourceRow = dataSet.Tables[SOURCE].NewRow();
			var sourceId = ++_LastSourceId;
			sourceRow[SourceId] = sourceId;
			sourceRow[Status] = status;
			if (source != null)
			{
				AddRecordFields(sourceLayout, source, sourceRow);
				AddMoreSourceValues(sourceRow, source);
			}
			dataSet.Tables[SOURCE].Rows.Add(sourceRow);

			if (source != null)
			{
				foreach (LogMessageInfo message in source.Messages)
				{
					AddSourceMessage(dataSet, sourceId, message);
				}
			}

			foreach (LogItemRecord destination in item.DestinationRecords)
			{
				var row = dataSet.Tables[DESTINATION].NewRow();
				var destinationId = ++_LastDestinationId;
				row[DestinationId] = destinationId;
				row[SourceId] = sourceId;
				row[Status] = status;

				AddRecordFields(destinationLayout, destination, row);
				AddMoreDestinationValues(row, destination);
				dataSet.Tables[DESTINATION].Rows.Add(row);

				foreach (LogMessageInfo message in destination.Messages)
				{
					AddDestinationMessage(dataSet, destinationId, message);
				}
			}
		}

		protected string GetStatus(TransferLogItem item)
		{
			if (item.ErrorCount > 0)
			{
				return RecordStatus.Error.ToString();
			}
			if (item.IsSkipped)
			{
				return RecordStatus.Skipped.ToString();
			}
			return RecordStatus.Success.ToString();
		}

		/// <summary>
		/// Values go to the columns named as GetDestinationTable names them, by the field's position.
		/// </summary>
		protected virtual void AddRecordFields(MetaObject layout, LogItemRecord record, DataRow row)
		{
			var values = record.RecordValues?.ToArray();
			if (values == null)
			{
				return;
			}

			for (var i = 0; i < layout.Elements.Count && i < values.Length; i++)
			{
				var name = layout.Elements[i].Name;
				var column = name + "_" + i;
				if (row.Table.Columns.Contains(column))
				{
					row[column] = values[i];
				}
			}
		}

		protected virtual void AddMoreSourceValues(DataRow row, LogItemRecord source)
		{
		}

		/// <summary>
		/// The database action is written only where the table has the column, which
		/// GetDestinationTable adds for database destinations alone.
		/// </summary>
		protected virtual void AddMoreDestinationValues(DataRow row, LogItemRecord destination)
		{
			if (row.Table.Columns.Contains(DbAction))
			{
				row[DbAction] = destination.DatabaseAction.ToString();
			}
		}

		protected void AddDestinationMessage(DataSet dataSet, long destinationId, LogMessageInfo message)
		{
			AddMessage(dataSet.Tables[MESSAGES], null, destinationId, message);
		}

		protected void AddSourceMessage(DataSet dataSet, long sourceId, LogMessageInfo message)
		{
			AddMessage(dataSet.Tables[SOURCE_MESSAGES], sourceId, null, message);
		}

		protected void AddMessage(DataTable table, long? sourceId, long? destinationId, LogMessageInfo message)
		{
			var row = table.NewRow();
			if (sourceId.HasValue)
			{
				row[SourceId] = sourceId.Value;
			}
			if (destinationId.HasValue)
			{
				row[DestinationId] = destinationId.Value;
			}
			row[MessageId] = ++_LastMessageId;
			row[MessageType] = message.MessageType.ToString();
			row[FieldName] = message.FieldName;
			row[Message] = message.Message;
			table.Rows.Add(row);
		}
	}
}
