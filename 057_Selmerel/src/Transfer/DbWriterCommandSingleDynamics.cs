using System;
using System.Data;
using DynamicsCrm.Ado.Net;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Writes one record per execution to the CRM through a single-record loader; a failed record
	/// gets the error attached and the job goes on, unless the connection is lost or the job is
	/// realtime.
	/// </summary>
	internal abstract class DbWriterCommandSingleDynamics : DbWriterCommandBase
	{
		private readonly object _Locker = new();
		private SingleLoad Loader;

		protected DbWriterCommandSingleDynamics(CommandSetBase commandSet) : base(commandSet)
		{
		}

		protected abstract void Write(SingleLoad loader, DynConnection connection, RecordObject record);

		/// <summary>
		/// One flag per layout field, set where the check passes for the writer.
		/// </summary>
		protected bool[] GetElementFlags(Func<DbWriterBase, int, bool> isWriteable)
		{
			var writer = CommandSet.WriteStrategy.Writer;
			var flags = new bool[Layout.Fields.Count];
			for (var i = 0; i < flags.Length; i++)
			{
				flags[i] = isWriteable(writer, i);
			}
			return flags;
		}

		private string[] GetLookupEntityNames()
		{
			var entityNames = new string[Layout.Fields.Count];
			for (var i = 0; i < Layout.Fields.Count; i++)
				entityNames[i] = ((DbLayoutField)Layout.Fields[i]).ReferencedTable;
			return entityNames;
		}

		public override void Execute(RecordObject record)
		{
			if (IsTerminating)
				return;

			var connection = AcquireConnection();
			try
			{
				lock (_Locker)
				{
					var dynConnection = (DynConnection)connection;
					Loader ??= new SingleLoad(dynConnection, Layout.TableName) { LookupEntityNames = GetLookupEntityNames() };
					Write(Loader, dynConnection, record);
					record.DatabaseAction = DatabaseAction;
				}
				TraceWriter.WriteRecordTrace(TraceEvent.WriteCommandValue, Layout.Name, record, null);
			}
			catch (Exception ex)
			{
				if (connection.State != ConnectionState.Open || Context.IsRealtime)
				{
					throw new WriterException(ex.Message, ex);
				}
				var message = string.Format(Localizable.Messages.ErrorWritingDestinationRecord_P0CausedByCommandP1.Text, ex.Message, DatabaseAction);
				record.Messages.Add(new LogMessageInfo(-1, null, message, Layout.Name)
				{
					ErrorInfo = new ErrorInfo(ex) { Message = ex.Message }
				});
			}
			finally
			{
				ReleaseConnection(connection);
			}
		}
	}
}
