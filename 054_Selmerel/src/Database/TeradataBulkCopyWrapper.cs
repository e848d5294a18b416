using System.Data;
using Teradata.Client.Provider;

namespace Selmerel.Database;

/// <summary>
/// The connection handed to <see cref="TeradataDbProviderDriver.ExecuteBulkInsertEx"/> for a Teradata
/// bulk load: the open Teradata connection, the bulk copy that loads the target table through it and
/// the target columns, in the order of the values of each record. Disposing it ends the bulk copy and
/// closes the connection.
/// </summary>
public sealed class TeradataBulkCopyWrapper : IDbConnection
{
    public TeradataBulkCopyWrapper(TdConnection connection, string tableName, string[] columns)
    {
        Connection = connection;
        TdBulkCopyColumns = columns;
        BulkCopy = new TeradataBulkCopy(connection, tableName);
    }

    public TdConnection Connection { get; }

    public TeradataBulkCopy BulkCopy { get; }

    public string[] TdBulkCopyColumns { get; }

    public string ConnectionString
    {
        get => Connection.ConnectionString;
        set => Connection.ConnectionString = value;
    }

    public int ConnectionTimeout => Connection.ConnectionTimeout;

    public string Database => Connection.Database;

    public ConnectionState State => Connection.State;

    public IDbTransaction BeginTransaction() => Connection.BeginTransaction();

    public IDbTransaction BeginTransaction(IsolationLevel il) => Connection.BeginTransaction(il);

    public void ChangeDatabase(string databaseName) => Connection.ChangeDatabase(databaseName);

    public void Close() => Connection.Close();

    public IDbCommand CreateCommand() => Connection.CreateCommand();

    public void Open() => Connection.Open();

    public void Dispose()
    {
        BulkCopy.Dispose();
        Connection.Dispose();
    }
}
