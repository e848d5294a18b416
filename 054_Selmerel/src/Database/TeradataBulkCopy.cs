using System;
using System.Collections.Generic;
using System.Linq;
using Teradata.Client.Provider;

namespace Selmerel.Database;

/// <summary>
/// Loads records into one Teradata table in a bulk session: one transaction on the connection and
/// one prepared INSERT whose positional parameters take the values of each record in column order.
/// The session stays open until it is ended with <see cref="TerminateExistingSession"/> or disposed.
/// </summary>
public sealed class TeradataBulkCopy : IDisposable
{
    private readonly TdConnection _connection;
    private TdTransaction _transaction;
    private TdCommand _command;

    public TeradataBulkCopy(TdConnection connection, string destinationTableName)
    {
        _connection = connection;
        DestinationTableName = destinationTableName;
    }

    public string DestinationTableName { get; }

    /// <summary>
    /// Inserts every record of the enumerator into the given columns and commits the session.
    /// </summary>
    public void WriteToServer(string[] columns, IEnumerator<object[]> records)
    {
        BeginSession(columns);
        while (records.MoveNext())
        {
            var values = records.Current;
            for (var i = 0; i < columns.Length; i++)
            {
                _command.Parameters[i].Value = values[i] ?? DBNull.Value;
            }
            _command.ExecuteNonQuery();
        }
        TerminateExistingSession(columns, true);
    }

    /// <summary>
    /// Ends the open session on the given columns, committing or rolling back what it loaded.
    /// Does nothing when no session is open.
    /// </summary>
    public void TerminateExistingSession(string[] columns, bool commit)
    {
        if (_transaction == null)
            return;

        if (commit)
            _transaction.Commit();
        else
            _transaction.Rollback();

        _transaction.Dispose();
        _transaction = null;
        _command?.Dispose();
        _command = null;
    }

    private void BeginSession(string[] columns)
    {
        if (_connection.State != System.Data.ConnectionState.Open)
            _connection.Open();

        _transaction = _connection.BeginTransaction();
        _command = _connection.CreateCommand();
        _command.Transaction = _transaction;
        _command.CommandText = $"INSERT INTO {DestinationTableName} ({string.Join(", ", columns)}) VALUES ({string.Join(", ", columns.Select(_ => "?"))})";
        foreach (var column in columns)
        {
            _command.Parameters.Add(new TdParameter { ParameterName = column });
        }
        _command.Prepare();
    }

    public void Dispose()
    {
        TerminateExistingSession(null, false);
    }
}
