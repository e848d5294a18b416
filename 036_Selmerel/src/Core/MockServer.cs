/*
 * Test double for connection creation: every usage gets a new mock connection, alongside a default
 * DatabaseInfo and a mock provider.
 */
using System.Data;

namespace Selmerel.Core;

public class MockServer : ICreatesConnection
{
    public IDbConnection CreateAndOpenConnection(HostConnectionUsage usage)
    {
        return new DatabaseMocker.MockConnection();
    }

    public DatabaseInfo DbInfo { get; } = new();
    public IDbProvider Provider { get; } = new DatabaseMocker.MockDbProvider();
}
