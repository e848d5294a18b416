using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Keeps records in a SQLite file, one row per record in table Sorter: NodeID, the record's key
	/// values (as the key comparer reads them) in columns Field_0..Field_n, indexed, and the
	/// record's values serialized in Data. Rows keep the order they were added in (NodeID). A temporary file is removed on close; a file
	/// given to the constructor is used as it stands and kept.
	/// </summary>
	internal abstract class SqliteSortProcessorBase : ProcessorBase
	{
		private const string TableName = "Sorter";

		private readonly object _InsertLocker = new object();
		private readonly string _ExistingDbToUse;
		private IDbConnection _Connection;
		private IDbCommand _InsertCommand;

		protected SqliteSortProcessorBase(IMetaObject meta, KeyComparer comparer, string existingDbToUse = null)
		{
			Meta = meta;
			Comparer = comparer;
			_ExistingDbToUse = existingDbToUse;
		}

		protected IMetaObject Meta { get; }

		protected KeyComparer Comparer { get; }

		protected DatabaseInfo SqliteDbInfo { get; private set; }

		protected IDbProvider Provider => SqliteDbInfo.GetProvider();

		private string KeyColumns => string.Join(", ", Enumerable.Range(0, Comparer.Count).Select(i => "Field_" + i));

		protected override void OnInitialize()
		{
			base.OnInitialize();

			var filePath = _ExistingDbToUse ?? GetTempFileName(Name, ".db");
			SqliteDbInfo = new DatabaseInfo { DataProvider = DataProviderType.Sqlite, Database = filePath };

			if (_ExistingDbToUse == null)
			{
				((SqliteDbProvider)Provider).CreateDatabase(filePath, null, false);
			}

			_Connection = SqliteDbInfo.CreateAndOpenConnection(Context?.ProcessId ?? 0);

			if (_ExistingDbToUse == null)
			{
				Execute("PRAGMA journal_mode=WAL");
				Execute($"CREATE TABLE {TableName} (NodeID INTEGER PRIMARY KEY, {KeyColumns}, Data BLOB)");
				Execute($"CREATE INDEX IX_{TableName} ON {TableName} ({KeyColumns})");
			}

			var markers = Enumerable.Range(0, Comparer.Count + 1).Select(i => ":" + i).ToArray();
			_InsertCommand = Provider.CreateCommand($"INSERT INTO {TableName} ({KeyColumns}, Data) VALUES ({string.Join(", ", markers)})", _Connection);
			foreach (var marker in markers)
			{
				AddParameter(_InsertCommand, marker);
			}
		}

		/// <summary>
		/// Each record is committed at once, so finds on other connections see it straight away.
		/// </summary>
		public void Add(RecordObject record)
		{
			var key = Comparer.BuildKey(record).KeyValues;
			var values = Enumerable.Range(0, Meta.Elements.Count).Select(record.GetValue).ToArray();

			Add(key, values);
		}

		protected IMetaObject OutboundMeta => Meta;

		/// <summary>
		/// Adds one row with the given key values and record values, committed at once.
		/// </summary>
		public void Add(object[] key, object[] values)
		{
			lock (_InsertLocker)
			{
				Insert(key, values);
			}
		}

		/// <summary>
		/// Adds the entries in one transaction. With isMultiple each entry holds a list of value
		/// rows for its key, otherwise one value row.
		/// </summary>
		public void AddWithTransaction(IEnumerable<KeyValueData> entries, bool isMultiple)
		{
			lock (_InsertLocker)
			{
				using var transaction = _Connection.BeginTransaction();
				_InsertCommand.Transaction = transaction;
				try
				{
					foreach (var entry in entries)
					{
						var rows = isMultiple ? (IEnumerable<object[]>)entry.Value : new[] { (object[])entry.Value };
						foreach (var values in rows)
						{
							Insert(entry.Key, values);
						}
					}

					transaction.Commit();
				}
				finally
				{
					_InsertCommand.Transaction = null;
				}
			}
		}

		private void Insert(object[] key, object[] values)
		{
			for (var i = 0; i < key.Length; i++)
			{
				((IDbDataParameter)_InsertCommand.Parameters[i]).Value = key[i] ?? DBNull.Value;
			}

			((IDbDataParameter)_InsertCommand.Parameters[key.Length]).Value = ArraySerializer.SerializeToBytes(values);
			Provider.ExecuteNonQuery(_InsertCommand);
		}

		/// <summary>
		/// Rows are committed as they are added, so ending the initial input leaves nothing to
		/// flush; the file is searchable from the first row on.
		/// </summary>
		public void EndOfInput()
		{
		}

		/// <summary>
		/// The condition of a find: every key column equals its parameter (nulls match nulls); the
		/// parameters :0..:n are added to the command in key order.
		/// </summary>
		protected virtual string GetWhereClauseForFind(IDbCommand command)
		{
			var collate = Comparer.IsCaseSensitive ? string.Empty : " COLLATE NOCASE";
			for (var i = 0; i < Comparer.Count; i++)
			{
				AddParameter(command, ":" + i);
			}

			return string.Join(" AND ", Enumerable.Range(0, Comparer.Count).Select(i => $"Field_{i} IS :{i}{collate}"));
		}

		/// <summary>
		/// A command that selects the Data of the rows that meet GetWhereClauseForFind for the key
		/// set by SetFindParameters, in the order they were added; with findFirst only the first
		/// row.
		/// </summary>
		protected IDbCommand BuildFindSelect(bool findFirst)
		{
			var command = Provider.CreateCommand();
			var where = GetWhereClauseForFind(command);
			command.CommandText = $"SELECT Data FROM {TableName} WHERE {where} ORDER BY NodeID{(findFirst ? " LIMIT 1" : string.Empty)}";

			return command;
		}

		protected void SetFindParameters(IDbCommand command, object[] key)
		{
			for (var i = 0; i < key.Length; i++)
			{
				((IDbDataParameter)command.Parameters[i]).Value = key[i] ?? DBNull.Value;
			}
		}

		protected RecordObject BuildRecord(byte[] data)
		{
			return new RecordObject(Meta, ArraySerializer.Deserialize(data));
		}

		protected override void OnClose()
		{
			CallWithExceptionSuppress(() => _InsertCommand?.Dispose());
			CallWithExceptionSuppress(() => _Connection?.Dispose());
			_InsertCommand = null;
			_Connection = null;

			if (_ExistingDbToUse == null && SqliteDbInfo != null)
			{
				CallWithExceptionSuppress(() => FilePath.DeleteFileIfExists(SqliteDbInfo.Database));
			}

			base.OnClose();
		}

		private void Execute(string sql)
		{
			using var command = Provider.CreateCommand(sql, _Connection);
			Provider.ExecuteNonQuery(command);
		}

		private static void AddParameter(IDbCommand command, string name)
		{
			var parameter = command.CreateParameter();
			parameter.ParameterName = name;
			command.Parameters.Add(parameter);
		}
	}
}
