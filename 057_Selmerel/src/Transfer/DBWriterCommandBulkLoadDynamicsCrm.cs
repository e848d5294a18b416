/*
 * Buffers incoming records and sends them to Dynamics CRM in batches through a bulk loader that
 * subclasses create and configure. Execute queues each clean record under a lock and, once the
 * queue reaches the batch size, swaps the list out and sends that batch outside the lock.
 * OnCompleteWriting flushes whatever is left and then closes the loader. The loader and its
 * writable field indexes are built lazily on the first send, and load errors are attached to their
 * records before every record in the batch is reported complete.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using DynamicsCrm.Ado.Net;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.Transfer
{
	internal abstract class DBWriterCommandBulkLoadDynamicsCrm : DbWriterCommandBase
	{
		private readonly object _Locker = new();

		protected int BatchSize;

		private List<IDataObject> Items = new List<IDataObject>();

		protected DynBulkLoader BulkLoad;
		protected int[] ElementIndexes;

		public DBWriterCommandBulkLoadDynamicsCrm(CommandSetBase commandSet)
			: base(commandSet)
		{
			// Check write ability for all fields in the layout
			commandSet.Layout.CheckWriteability();
			// This class raises completion itself, either at once for records that already have
			// errors or after each batch has been loaded.
			DoRaiseWriteCompleted = false;
		}

		protected abstract DynBulkLoader CreateLoader(IDbConnection connection);

		private void SetupLoader(IDbConnection connection)
		{
			ElementIndexes = GetElementIndexes();
			BulkLoad = CreateLoader(connection);
		}

		/// <summary>
		/// Collects the layout positions that the subclass accepts as writable; for a four-field
		/// layout where only fields 1 and 3 pass, the result is [1, 3].
		/// </summary>
		private int[] GetElementIndexes()
		{
			var writer = CommandSet.WriteStrategy.Writer;
			var indexes = new List<int>();
			for (var i = 0; i < Layout.Fields.Count; i++)
			{
				if (IsElementWriteable(writer, i))
				{
					indexes.Add(i);
				}
			}
			return indexes.ToArray();
		}

		protected abstract bool IsElementWriteable(DbWriterBase writer, int index);

		/// <summary>
		/// Covers every layout field, not only the writable ones, so the array is indexed by field
		/// position.
		/// </summary>
		protected string[] GetLookupEntityNames()
		{
			var entityNames = new string[Layout.Fields.Count];
			for (var i = 0; i < Layout.Fields.Count; i++)
				entityNames[i] = ((DbLayoutField)Layout.Fields[i]).ReferencedTable;
			return entityNames;
		}

		private void WriteToDynamics()
		{
			lock(_Locker)
			{
				if (Items.Count > 0)
				{
					var toWrite = Items;
					Items = new List<IDataObject>(); 
					SendToDynamics(toWrite);
				}
			}
		}

		protected override void OnCompleteWriting()
		{
			base.OnCompleteWriting();
			WriteToDynamics();
			BulkLoad?.Close();
		}

		public override void Execute(RecordObject record)
		{
			List<IDataObject> toWrite = null;

			if (RecordHasErrors(record))
			{
				RaiseWriteCompleted(record);
				return;
			}

			lock(_Locker)
			{
				Items.Add(record);
				// With a batch size of zero or less, each record is sent on its own, because the
				// count is at least one after the add.
				if (Items.Count >= BatchSize)
				{
					toWrite = Items;
					Items = new List<IDataObject>();
				}
			}

			if(toWrite != null)
			{
				SendToDynamics(toWrite);
			}
		}

		private bool RecordHasErrors(RecordObject record)
		{
			Layout.CheckForNulls(record);
			return (record.Messages.ErrorCount > 0);
		}

		private void SendToDynamics(List<IDataObject> toWrite)
		{
			var connection = AcquireConnection();
			try
			{
				if (BulkLoad == null) SetupLoader(connection);
				var resultList = BulkLoad.PerformLoad(toWrite, Layout.TableName, ElementIndexes);
				RaiseCompletions(toWrite, resultList);
			}
			catch (DynException ex)
			{
				throw new TransferException(ex.Message, ex, CommandSet.WriteStrategy.Writer.Name);
			}
			finally
			{
				ReleaseConnection(connection);
			}
		}

		private void RaiseCompletions(List<IDataObject> toWrite, ImportRecordResultInfo[] resultList)
		{
			foreach (var result in resultList)
			{
				// Result indexes are one-based: a result with RecordIndex 3 belongs to the third
				// record of the batch, toWrite[2].
				var record = (RecordObject)toWrite[result.RecordIndex - 1];
				SetRecordError(record, result);
			}

			foreach (RecordObject item in toWrite)
			{
				RaiseWriteCompleted(item);
			}
		}

		private void SetRecordError(RecordObject record, ImportRecordResultInfo result)
		{
			if (string.IsNullOrEmpty(result.ColumnName))
			{
				record.Messages.Add(result.Message, LogMessageType.Error);
				return;
			}

			int fieldIndex = Layout.Fields.IndexOf(result.ColumnName);
			string message = result.Message;
			// If only the value is present, the message still becomes non-empty, so the fallback
			// below applies only when both message and value are empty.
			if (!string.IsNullOrEmpty(result.ColumnValue))
			{
				message = string.Format("{0}Value : {1}", message, result.ColumnValue);
			}
			if (string.IsNullOrEmpty(message))
			{
				message = Localizable.Messages.DynamicsCRMReportedAnErrorOnTheRecord_HoweverNoErrorInformationWasProvided.Text;
			}
			var messageInfo = new LogMessageInfo(fieldIndex, result.ColumnName, message, Localizable.Strings.Writing);

			record.Messages.Add(messageInfo);
		}
	}
}
