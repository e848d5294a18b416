/*
 * Builds the DataSet that displays a dataflow transfer log, in two forms: a flat grid with one
 * column per destination layout element, and a tree form that stores each record aside and shows a
 * details column instead. In both forms, InitDataSet creates a destination table and a messages
 * table and then relates them on DestinationId. AddRecord turns each destination record into one
 * destination row plus one message row per message. Message rows reuse the id that the
 * _LastDestinationId counter has just given their parent row.
 */
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Log;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
	internal class DataflowLogFormatter : TransferLogDataFormatter
	{

		protected override DataSet InitDataSet(MetaObject sourceLayout, MetaObject destLayout, string destinationType)
		{
			var ds = new DataSet("LogDataSet");

			ds.Tables.Add(GetDestinationTable(destLayout, DESTINATION, destinationType));
			ds.Tables.Add(GetMessageTable(MESSAGES));

			// Both tables must already be in the set, because the relation looks them up by name.
			AddRelationships(ds);
			return ds;
		}

		protected override DataTable GetDestinationTable(MetaObject layout, string tableName, string destinationType)
		{
			var tbl = new DataTable(tableName);

			var groupAcrossColumn = tbl.Columns.Add(DestinationId, typeof(long));

			tbl.Columns.Add(Status).Caption = Strings.Status;
			// The comparison is ordinal and case-sensitive, so only the exact string Database adds
			// the action column.
			if (destinationType == "Database")
			{

				tbl.Columns.Add(DbAction).Caption = Strings.DatabaseAction;
			}

			// For example, elements Id, Name, Id become columns Id_0, Name_1, Id_2, captioned Id,
			// Name, Id.
			int position = 0;
			foreach (IMetaElement item in layout.Elements)
			{
				// The element's position is appended so two elements with the same name still get
				// distinct column names; the caption keeps the plain name for display.
				var col = new DataColumn(item.Name + "_" + position);
				col.Caption = item.Name;
				tbl.Columns.Add(col);
				position++;
			}

			// Keying on DestinationId makes Rows.Add throw a ConstraintException if an id repeats.
			tbl.PrimaryKey = new DataColumn[] { groupAcrossColumn };
			return tbl;
		}

		protected override void AddRelationships(DataSet dataSet)
		{
			// The final true creates constraints, so every message row must carry the
			// DestinationId of a row already in the destination table.
			var relationship = new DataRelation("DestinationMessage",
				dataSet.Tables[DESTINATION].Columns[DestinationId],
				dataSet.Tables[MESSAGES].Columns[DestinationId], true);
			dataSet.Relations.Add(relationship);
		}

		protected override void AddRecord(DataSet dataSet, TransferLogItem item,
			MetaObject sourceLayout, MetaObject destinationLayout)
		{
			AddDestinationRecords(dataSet, item.DestinationRecords, destinationLayout, GetStatus(item));
		}

		private void AddDestinationRecords(DataSet dataSet,
			List<LogItemRecord> destinationRecords, MetaObject destinationLayout, string status)
		{
			foreach (LogItemRecord destination in destinationRecords)
			{
				var row = dataSet.Tables[DESTINATION].NewRow();
				// Pre-incrementing gives each row the id one above whatever the counter held.
				row[DestinationId] = ++_LastDestinationId;
				row[Status] = status;

				AddRecordFields(destinationLayout, destination, row);
				AddMoreDestinationValues(row, destination);
				// The parent row goes in before its messages, because the relation's constraint
				// rejects a message row whose id is not yet in the destination table.
				dataSet.Tables[DESTINATION].Rows.Add(row);

				//Last value of Destination Counter is used for MessageId table since its children of Destination rows
				//and there is no need to retrieve the same id defined above.
				foreach (LogMessageInfo message in destination.AllMessages)
				{
					AddDestinationMessage(dataSet, _LastDestinationId, message);
				}
			}
		}
	}

	internal class DataflowTreeLogFormatter : TreeTransferLogDataFormatter
	{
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
			// Hidden mapping keeps this key out of XML written from the set; the key only links
			// the row back to its stored record.
			tbl.Columns.Add(LogItemIdentifier).ColumnMapping = System.Data.MappingType.Hidden;

			tbl.PrimaryKey = new DataColumn[] { destinationIdColumn };
			return tbl;
		}

		protected override DataSet InitDataSet(MetaObject sourceLayout, MetaObject destLayout, string destinationType)
		{
			var ds = new DataSet("LogDataSet");

			ds.Tables.Add(GetDestinationTable(destLayout, DESTINATION, destinationType));
			ds.Tables.Add(GetMessageTable(MESSAGES));
			AddRelationships(ds);
			return ds;
		}

		protected override void AddRelationships(DataSet dataSet)
		{
			var relationship = new DataRelation("DestinationMessage",
				dataSet.Tables[DESTINATION].Columns[DestinationId],
				dataSet.Tables[MESSAGES].Columns[DestinationId], true);
			dataSet.Relations.Add(relationship);
		}

		protected override void AddRecord(DataSet dataSet, TransferLogItem item,
			MetaObject sourceLayout, MetaObject destinationLayout)
		{
			AddDestinationRecords(dataSet, item.DestinationRecords, destinationLayout, GetStatus(item));
		}

		private void AddDestinationRecords(DataSet dataSet,
			List<LogItemRecord> destinationRecords, MetaObject destinationLayout, string status)
		{
			foreach (LogItemRecord destination in destinationRecords)
			{
				var row = dataSet.Tables[DESTINATION].NewRow();
				row[DestinationId] = ++_LastDestinationId;
				row[Status] = status;

				AddRecordFields(destinationLayout, destination, row);
				AddMoreDestinationValues(row, destination);
				dataSet.Tables[DESTINATION].Rows.Add(row);

				//Last value of Destination Counter is used for MessageId table since its children of Destination rows
				//and there is no need to retrieve the same id defined above.
				foreach (LogMessageInfo message in destination.AllMessages)
				{
					AddDestinationMessage(dataSet, _LastDestinationId, message);
				}
			}
		}

		protected override void AddRecordFields(MetaObject layout, LogItemRecord record, DataRow row)
		{
			// This replaces the per-element columns. The record is stored in LogItemsDictionary
			// under the next counter value, and the row holds only that key. Dictionary.Add throws
			// if the key is already present.
			_LogItemCount++;
			LogItemsDictionary.Add(_LogItemCount, record);
			row[LogItemIdentifier] = _LogItemCount;
		}

		protected override void AddMoreDestinationValues(DataRow row, LogItemRecord destination)
		{
			// Every tree row gets the same ViewRecord text in the ViewDetails column.
			row[ViewDetails] = Strings.ViewRecord;
		}
	}
}
