/*
 * Implements IDbConnection with nothing behind it: Open, Close and Dispose do nothing, and each
 * BeginTransaction returns a new MockTransaction. ChangeDatabase and CreateCommand throw
 * NotSupportedException.
 */
using System;
using System.Data;

namespace Selmerel.Core.DatabaseMocker;
public class MockConnection : IDbConnection
{
    public string ConnectionString { get; set; }
    //Connection States and Properties

    public int ConnectionTimeout { get; }
    public string Database { get; }
    public ConnectionState State { get; }

    public IDbTransaction BeginTransaction()
    {
        return new MockTransaction();
    }

    /// <summary>
    /// The isolation level is ignored, so both overloads behave the same.
    /// </summary>
    public IDbTransaction BeginTransaction(IsolationLevel il)
    {
        return new MockTransaction();
    }

    public void ChangeDatabase(string databaseName)
    {
        throw new NotSupportedException();
    }

    public void Close()
    {
    }

    public IDbCommand CreateCommand()
    {
        throw new NotSupportedException();
    }

    public void Open()
    {
    }

    public void Dispose()
    {
    }
}
