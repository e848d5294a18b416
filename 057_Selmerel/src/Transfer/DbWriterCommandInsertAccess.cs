using System;
using System.Data;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Inserts one record per execution for Access and OleDb drivers that take no parameters: the
	/// values of the fields the writer can create are written into the INSERT as literals.
	/// </summary>
	internal class DbWriterCommandInsertAccess : DbWriterCommandSingle
	{
		private readonly object _Locker = new();

		public DbWriterCommandInsertAccess(CommandSetBase commandSet) : base(commandSet)
		{ }

		protected override DatabaseAction DatabaseAction => DatabaseAction.Inserted;

		private string BuildInsert(RecordObject record)
		{
			var writer = CommandSet.WriteStrategy.Writer;
			var columns = new StringBuilder();
			var values = new StringBuilder();

			for (var i = 0; i < Layout.Fields.Count; i++)
			{
				if (!writer.IsCreatable(i))
					continue;

				var field = (DbLayoutField)Layout.Fields[i];
				if (columns.Length > 0)
				{
					columns.Append(", ");
					values.Append(", ");
				}

				columns.Append(DbInfo.BuildColumnName(field.ColumnName));
				values.Append(Provider.GetDatabaseString(record[field.Index], DbInfo));
			}

			return $"INSERT INTO {Provider.BuildTableName(TableInfo)} ({columns}) VALUES ({values})";
		}

		protected override void ExecuteWrite(RecordObject record)
		{
			if (IsTerminating)
				return;

			var connection = AcquireConnection();
			string sql = null;
			try
			{
				lock (_Locker)
				{
					sql = BuildInsert(record);
					using var command = Provider.CreateCommand(sql, connection, CommandSet.Transaction);
					CheckConnectionState(connection);
					Provider.ExecuteNonQuery(command);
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
				var message = string.Format(Localizable.Messages.ErrorWritingDestinationRecord_P0CausedByCommandP1.Text, ex.Message, sql);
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
