/*
 * Writes batches of in-memory records to a Dynamics CRM entity through DynBulkLoader and reports
 * each record's outcome. The loader and its ElementIndexes are set up on the first batch, using
 * that call's connection, and later calls reuse them. Each returned result is matched to its
 * record, given its error text and announced through RaiseWriteCompleted. A DynException is
 * rethrown as a TransferException tagged with the layout name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using DynamicsCrm.Ado.Net;

namespace Selmerel.Transfer
{
	class TableWriterMsDynCrm : TableWriterWithBulkDataContainer, ISupportsWriteCompleteNotification
	{
		private DynBulkLoader BulkLoad;
		private int[] ElementIndexes;

		public TableWriterMsDynCrm(TableWriterContext context) : base(context)
		{
		}

		protected override IBulkLoadDataContainer CreateContainer()
		{
			return new BulkLoadDataContainerRecordList(WriterContext);
		}

		protected override void SendDataToDatabase(IBulkLoadDataContainer container, IDbConnection connection)
		{
			try
			{
				var recordList = (BulkLoadDataContainerRecordList)container;
				if (BulkLoad == null)
				{
					SetupLoader(connection);
				}

				var resultList = BulkLoad.PerformLoad(recordList.Records, WriterContext.TableName, ElementIndexes);
				RaiseCompletions(recordList.Records, resultList);
			}
			catch (DynException e)
			{
				throw new TransferException(e.Message, e, DbLayout.Name);
			}
		}

		private void SetupLoader(IDbConnection connection)
		{
			// These are the positions of the writeable fields in layout order. The same array is
			// passed to the loader's constructor and to every PerformLoad call.
			ElementIndexes = DbLayout.DbFields
				.Where(field => WriterContext.WriteableFieldIndexes.ContainsKey(field.Index))
				.Select(item => item.Index)
				.ToArray();

			BulkLoad = CreateLoader(connection);
		}

		protected DynBulkLoader CreateLoader(IDbConnection connection)
		{
			var loader = new DynBulkLoader(connection as DynConnection, WriterContext.TableName, ElementIndexes,
				GetLookupEntityNames(), false);
			return loader;
		}

		protected string[] GetLookupEntityNames()
		{
			// The array is sized by every layout field, not only the writeable ones, so entry i
			// holds the ReferencedTable of field i.
			var list = new string[DbLayout.Fields.Count];
			for (var i = 0; i < DbLayout.Fields.Count; i++)
			{
				list[i] = ((DbLayoutField)DbLayout.Fields[i]).ReferencedTable;
			}
			return list;
		}

		private void RaiseCompletions(List<RecordObject> toWrite, ImportRecordResultInfo[] resultList)
		{
			foreach (var resultInfo in resultList)
			{
				// RecordIndex counts from 1, so a RecordIndex of 1 selects toWrite[0].
				var destRecord = toWrite[resultInfo.RecordIndex - 1];
				SetRecordError(destRecord, resultInfo);
				RaiseWriteCompleted(destRecord);
			}
		}

		private void SetRecordError(RecordObject record, ImportRecordResultInfo result)
		{
			// Without a column name, the message is attached to the record as a whole. Otherwise,
			// a LogMessageInfo also records the column and its layout position.
			if (string.IsNullOrEmpty(result.ColumnName))
			{
				record.Messages.Add(result.Message, LogMessageType.Error);
				return;
			}

			var i = DbLayout.Fields.IndexOf(result.ColumnName);
			var detailedErrorMessage = result.Message;

			if (!string.IsNullOrEmpty(result.ColumnValue))
			{
				detailedErrorMessage = $"{detailedErrorMessage}Value : {result.ColumnValue}";
			}

			// This branch is reached only when both Message and ColumnValue are empty.
			if (string.IsNullOrEmpty(detailedErrorMessage))
			{
				detailedErrorMessage = Messages.DynamicsCRMReportedAnErrorOnTheRecord_HoweverNoErrorInformationWasProvided
					.Text;
			}

			var info = new LogMessageInfo(i, result.ColumnName, detailedErrorMessage, Strings.Writing);
			record.Messages.Add(info);
		}
	}
}
