/*
 * Maintains a SQLite fts4 key/value table for keyword search. Add and Delete only enqueue work,
 * and WriteAndClearBuffer later drains that queue through prepared commands on the base class's
 * write connection and transaction. OnInitialize builds those commands, so it must run before any
 * flush or Find.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	public class KeywordSearchTable : PersistedCollection
	{
		const string TableName = "Keyword_Search";
		/// <summary>
		/// Concurrent queue, so enqueuing may overlap a drain; items are written in enqueue order.
		/// </summary>
		readonly ConcurrentQueue<WriteBufferInfo> ItemsToWrite = new ConcurrentQueue<WriteBufferInfo>();

		IDbCommand DeleteCommand;
		IDbCommand InsertCommand;
		IDbCommand SelectCommand;
		IDbCommand UpsertCommand;

		public int MaxResultCount { get; set; } = 100;

		protected override int BufferCount => throw new NotImplementedException();

		public KeywordSearchTable(bool isCaseSensitive = true, int commitCount = 100) : base(commitCount)
		{
		}

		protected override void CreateTable()
		{
			// Find's MATCH query runs against this table's full-text index.
			var sql = "CREATE VIRTUAL TABLE Keyword_Search USING fts4(Key, Value)";
			Provider.ExecuteNonQuery(sql, SqliteDbInfo);
		}
		protected override void WriteAndClearBuffer()
		{
			// Loops until the queue is empty, so items enqueued during the drain are written in
			// this same call.
			while (ItemsToWrite.TryDequeue(out var item))
			{
				WriteItem(item);
			}
		}

		void WriteItem(WriteBufferInfo item)
		{
			// Other operation values are ignored.
			switch (item.Operation)
			{
				case WriteBufferOperation.Insert:
					ExecuteCommand(InsertCommand, item);
					break;
				case WriteBufferOperation.Upsert:
					ExecuteCommand(UpsertCommand, item);
					break;
				case WriteBufferOperation.Delete:
					ExecuteCommand(DeleteCommand, item);
					break;
			}
		}

		public void Add(string resultLink, string data)
		{
			// Nothing reaches the table until the next flush.
			ItemsToWrite.Enqueue(new WriteBufferInfo { Name = resultLink, Value = data, Operation = WriteBufferOperation.Upsert });
		}

		public void Delete(string resultLink)
		{
			// Only the key is set, since the delete command binds a single parameter.
			ItemsToWrite.Enqueue(new WriteBufferInfo { Name = resultLink, Operation = WriteBufferOperation.Delete });
		}

		void AddKeyParameter(IDbCommand command)
		{
			command.Parameters.Add(Provider.CreateParameter(Provider.GetParameterName(STR_KeyColumn), CoreDbType.Chars));
		}
		void AddValueParameter(IDbCommand command)
		{
			command.Parameters.Add(Provider.CreateParameter(Provider.GetParameterName(STR_ValueColumn), CoreDbType.Chars));
		}
		void AddIntParameter(IDbCommand command, string name)
		{
			command.Parameters.Add(Provider.CreateParameter(Provider.GetParameterName(name), CoreDbType.Int32));
		}


		protected override void OnInitialize()
		{
			ValueType = typeof(string);
			base.OnInitialize();
			DeleteCommand = Provider.CreateCommand(string.Format(Localizable.Strings.DELETEFROMP1WHEREP0, STR_KeyColumn, TableName));
			// ExecuteCommand binds parameters by position, so each command adds the key parameter
			// first and the value second.
			AddKeyParameter(DeleteCommand);

			InsertCommand = Provider.CreateCommand(string.Format(Localizable.Strings.INSERTINTOP2P0P1VALUES, STR_KeyColumn, STR_ValueColumn, TableName));
			AddKeyParameter(InsertCommand);
			AddValueParameter(InsertCommand);

			UpsertCommand = Provider.CreateCommand(string.Format(Localizable.Strings.INSERTORREPLACEINTOP2P0P1VALUES, STR_KeyColumn, STR_ValueColumn, TableName));
			AddKeyParameter(UpsertCommand);
			AddValueParameter(UpsertCommand);

			SelectCommand = BuildFindSelect();
		}

		IDbCommand BuildFindSelect()
		{
			// Placeholders are positional: search text, page size, then skip count, matching the
			// indexes that Find fills.
			var command = Provider.CreateCommand("SELECT Value FROM Keyword_Search WHERE Value MATCH ? LIMIT ? OFFSET ?");
			AddKeyParameter(command);
			AddIntParameter(command, "Limit");
			AddIntParameter(command, "Offset");
			return command;
		}

		void ExecuteCommand(IDbCommand command, WriteBufferInfo info)
		{
			((IDataParameter)command.Parameters[0]).Value = info.Name;
			// Delete binds one parameter, while insert and upsert bind two.
			if (command.Parameters.Count > 1)
				((IDataParameter)command.Parameters[1]).Value = info.Value;
			// Joins the base class's open write transaction.
			command.Connection = WriteConnection;
			command.Transaction = Transaction;
			Provider.ExecuteNonQuery(command);
		}

		/// <summary>
		/// Runs only once enumeration starts, and keeps its connection open until enumeration ends.
		/// Only flushed rows are searched. Example: skipCount 200 and resultCount 100 yield matches
		/// 201 to 300.
		/// </summary>
		public IEnumerable<string> Find(string keyword, int skipCount = 0, int resultCount = 100)
		{
			((IDataParameter)SelectCommand.Parameters[0]).Value = keyword;
			((IDataParameter)SelectCommand.Parameters[1]).Value = resultCount;
			((IDataParameter)SelectCommand.Parameters[2]).Value = skipCount;
			using (IDbConnection connection = SqliteDbInfo.CreateAndOpenConnection())
			{
			SelectCommand.Connection = connection;
			using (IDataReader reader = Provider.ExecuteReader(SelectCommand))
			{
				while (reader.Read())
				{
					yield return reader.GetString(0);
				}
			}
			}
		}

	}


	class WriteBufferInfo
	{
		public string Name { get; set; }
		public string Value { get; set; }

		public WriteBufferOperation Operation { get; set; }


	}
}
