/*
 * Persists match rows into a SQLite database through prepared positional insert commands. All of
 * them run on one connection inside one transaction. The commands are built first and the
 * connection and transaction opened after, and each execute binds them just before running. The
 * transaction is committed only in OnClose, after the commands are disposed. Input records go to
 * Record_2 and all others to Record_1.
 */
using System.Data;
using System.Text;
using Selmerel.Core;
using IDbConnection = System.Data.IDbConnection;

namespace Selmerel.Transfer.Match;

class MatchDbPersisterSqlite : MatchDbPersisterBase
{
	IDbConnection Connection;
	IDbCommand FindExistingQgramMasterCommand;
	IDbCommand SaveAlternateCommand;
	IDbCommand SaveFieldCommand;
	IDbCommand SaveQGramCommand;
	IDbCommand SaveQgramMasterCommand;
	IDbCommand SaveRecordCommand1;
	IDbCommand SaveRecordCommand2;
	IDbTransaction Transaction;

	public MatchDbPersisterSqlite(DatabaseInfo dbInfo, MatchSettings settings)
		: base(dbInfo, settings) { }

	protected override void OnInitialize()
	{
		base.OnInitialize();
		// Commands need no connection yet; ExecuteCommand attaches it on every call.
		CreateCommands();
		InitializeConnectionAndTransaction();
	}

	/// <summary>
	/// Opens the single connection and transaction that every command in this class runs under
	/// until OnClose.
	/// </summary>
	void InitializeConnectionAndTransaction()
	{
		Connection = DbInfo.CreateAndOpenConnection();
		Transaction = Provider.BeginTransaction(Connection, "MatchDb", IsolationLevel.Unspecified);
	}

	void CreateCommands()
	{
		CreateSaveRecordCommand(out SaveRecordCommand1, "_1");
		CreateSaveRecordCommand(out SaveRecordCommand2, "_2");
		CreateSaveFieldCommand();
		CreateSaveAlternatesCommand();
		CreateSaveQGramCommand();
		CreateSaveQgramMasterCommand();
		CreateFindQgramMasterCommand();
	}

	/// <summary>
	/// Adds three fixed parameters, then one text parameter per match field in settings order; with
	/// fields First and Last the text is INSERT INTO Record_1 (RecordID, InputValues, QgramCount,
	/// First, Last) VALUES(?, ?, ?, ?, ?).
	/// </summary>
	void CreateSaveRecordCommand(out IDbCommand command, string suffix)
	{
		command = Provider.CreateCommand();
		AddParameter(command, "RecordID", CoreDbType.Int64);
		AddParameter(command, "InputValues", CoreDbType.Binary);
		AddParameter(command, "QgramCount", CoreDbType.Int32);

		var names = new StringBuilder();
		var values = new StringBuilder();
		foreach (var field in Settings.MatchFields)
		{
			AddParameter(command, field.Name);
			// Separators go before every name but the first.
			if (names.Length != 0)
			{
				names.Append(", ");
				values.Append(", ");
			}

			names.Append(field.Name);
			values.Append("?");
		}

		// Placeholders are positional, so parameters must be added in the same order as the column
		// names.
		var sql = String.Format("INSERT INTO Record{0} (RecordID, InputValues, QgramCount, {1}) VALUES(?, ?, ?, {2})",
			suffix, names, values);
		command.CommandText = sql;
	}

	void CreateSaveFieldCommand()
	{
		var sql = "INSERT INTO Fields (RecordID, FieldIndex, QgramMasterID) VALUES(?, ?, ?)";
		SaveFieldCommand = Provider.CreateCommand(sql);

		// Parameterize table columns
		AddParameter(SaveFieldCommand, "RecordID", CoreDbType.Int64);
		AddParameter(SaveFieldCommand, "FieldIndex", CoreDbType.Int64);
		AddParameter(SaveFieldCommand, "QgramMasterID");
	}

	void CreateSaveAlternatesCommand()
	{
		var sql = "INSERT INTO Alternate (RecordID, FieldIndex, Value) VALUES(?, ?, ?)";
		SaveAlternateCommand = Provider.CreateCommand(sql);

		AddParameter(SaveAlternateCommand, "RecordID", CoreDbType.Int64);
		AddParameter(SaveAlternateCommand, "FieldIndex", CoreDbType.Int64);
		AddParameter(SaveAlternateCommand, "Value");
	}

	void CreateSaveQgramMasterCommand()
	{
		var sql = "INSERT INTO QgramMaster (QgramMasterID, Value, QgramCount) VALUES(?, ?, ?)";
		SaveQgramMasterCommand = Provider.CreateCommand(sql);

		// Parameterize table columns
		AddParameter(SaveQgramMasterCommand, "QgramMasterID", CoreDbType.Int64);
		AddParameter(SaveQgramMasterCommand, "Value");
		AddParameter(SaveQgramMasterCommand, "QgramCount", CoreDbType.Int64);
	}

	void CreateFindQgramMasterCommand()
	{
		var sql = "SELECT QgramMasterID, QgramCount FROM QgramMaster WHERE Value = ?";

		FindExistingQgramMasterCommand = Provider.CreateCommand(sql);
		AddParameter(FindExistingQgramMasterCommand, "Value");
	}


	void CreateSaveQGramCommand()
	{
		var sql = "INSERT INTO Qgram (QgramMasterID, QgramPos, Value) VALUES(?, ?, ?)";
		SaveQGramCommand = Provider.CreateCommand(sql);

		// Parameterize table columns
		AddParameter(SaveQGramCommand, "QgramMasterID", CoreDbType.Int64);
		AddParameter(SaveQGramCommand, "QgramPos", CoreDbType.Int32);
		AddParameter(SaveQGramCommand, "Value");
	}

	/// <summary>
	/// Parameter type defaults to Text when none is given.
	/// </summary>
	void AddParameter(IDbCommand command, string name, CoreDbType coreType = CoreDbType.Text)
	{
		var parameter = Provider.CreateParameter(Provider.GetParameterName(name), coreType);
		command.Parameters.Add(parameter);
	}

	protected override void OnClose()
	{
		// Free up any resources before disposing of the connection.
		SaveRecordCommand1?.Dispose();
		SaveRecordCommand2?.Dispose();
		SaveFieldCommand?.Dispose();
		SaveAlternateCommand?.Dispose();
		SaveQGramCommand?.Dispose();
		SaveQgramMasterCommand?.Dispose();
		FindExistingQgramMasterCommand?.Dispose();

		// All rows written since initialize are committed here in one step.
		if (Transaction != null)
		{
			Provider.CommitTransaction(Transaction, "MatchDb");
		}

		if (Connection != null)
		{
			Provider.CloseConnection(Connection);
		}

		base.OnClose();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			Close();
		}

		base.Dispose(disposing);
	}

	protected override void SaveField(long recordId, int fieldIndex, int qgramid)
	{
		var command = SaveFieldCommand;
		// Values bind by index, in the order the parameters were added in CreateSaveFieldCommand.
		Provider.SetParameterValue(command, 0, recordId);
		Provider.SetParameterValue(command, 1, fieldIndex);
		Provider.SetParameterValue(command, 2, qgramid);

		ExecuteCommand(command);
	}

	protected override void SaveQGramMaster(string value, int qgrammasterid, int qgramCount)
	{
		var command = SaveQgramMasterCommand;
		// Value is bound second, matching the QgramMaster column order of id, value, count.
		Provider.SetParameterValue(command, 0, qgrammasterid);
		Provider.SetParameterValue(command, 1, value);
		Provider.SetParameterValue(command, 2, qgramCount);

		ExecuteCommand(command);
	}

	protected override void SaveQGram(long qgramId, int pos, string value)
	{
		var command = SaveQGramCommand;
		// Position binds before value because the Qgram insert lists QgramPos before Value.
		Provider.SetParameterValue(command, 0, qgramId);
		Provider.SetParameterValue(command, 1, pos);
		Provider.SetParameterValue(command, 2, value);

		ExecuteCommand(command);
	}

	protected override void SaveAlternates(long recordId, int fieldIndex, FieldValue fieldValue)
	{
		// Fields without alternates write nothing; otherwise each value gets one Alternate row,
		// reusing the command with the same record and field index.
		if (fieldValue.Alternates == null || fieldValue.Alternates.Count == 0)
		{
			return;
		}

		var command = SaveAlternateCommand;
		foreach (var v in fieldValue.Alternates)
		{
			Provider.SetParameterValue(command, 0, recordId);
			Provider.SetParameterValue(command, 1, fieldIndex);
			Provider.SetParameterValue(command, 2, v);

			ExecuteCommand(command);
		}
	}


	protected override void SaveRecord(MatchEngineRecord record, long id, int qgramCount)
	{
		// Both record commands share the same parameter layout, so the rest of the method works
		// for either.
		var command = record.RecordType == MatchRecordType.Input ? SaveRecordCommand2 : SaveRecordCommand1;
		Provider.SetParameterValue(command, 0, id);

		// Input values are stored as one binary blob in the InputValues column.
		var inputBytes = ArraySerializer.SerializeToBytes(record.InputValues);

		Provider.SetParameterValue(command, 1, inputBytes);
		Provider.SetParameterValue(command, 2, qgramCount);
		// Parameter i from 3 onward takes engine value i - 3, so EngineValues needs at least one
		// entry per match field; parameter 4 takes EngineValues[1].
		for (var i = 3; i < command.Parameters.Count; i++)
		{
			Provider.SetParameterValue(command, i, record.EngineValues[i - 3].Value);
		}

		ExecuteCommand(command);
	}

	private void ExecuteCommand(IDbCommand command)
	{
		// Binding here lets commands built before the connection existed run on it and inside the
		// open transaction.
		command.Connection = Connection;
		command.Transaction = Transaction;
		Provider.ExecuteNonQuery(command);
	}
}
