/*
 * Loads MCP groups from the database through a generic persister. Each lookup opens its own
 * connection and transaction from the host. The all-groups query passes a filter that is always
 * true. The name lookup attaches the host to the group it finds, and the default-group request
 * always throws NotSupportedException.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Oql;

namespace Selmerel.TransferServiceSkeleton.Services;

public class McpGroupProvider : IMcpGroupProvider
{
    public IEnumerable<IMcpGroup> GetAllMcpGroups(IServerComponentHost host)
    {
        DbPersister2<McpGroup> groupPersister = new(host.DbInfo);
        // Comparing the constant true with itself gives a condition that every row meets, so the
        // query returns every stored group.
        SqlBinaryOperator allTrueExpression = new(new SqlConstant(true), new SqlConstant(true), SqlBinaryOperatorType.Equal);

        using IDbConnection connection = host.CreateAndOpenConnection();
        using IDbTransaction transaction = connection.BeginTransaction();
        return groupPersister.Query(allTrueExpression, connection, transaction);
    }

    public IMcpGroup GetMcpGroup(string groupName, IServerComponentHost host)
    {
        DbPersister2<McpGroup> groupPersister = new(host.DbInfo);
        McpGroupFilter filter = new()
        {
            Name = groupName
        };

        using IDbConnection connection = host.CreateAndOpenConnection();
        using IDbTransaction transaction = connection.BeginTransaction();
        // If no group has this name, the result is null. If several share it, only the first one
        // returned is used.
        McpGroup group = groupPersister.Query(filter, connection, transaction).FirstOrDefault();
        if (group != null)
        {
            // Only this single-group lookup sets Host on its result.
            group.Host = host;
        }
        return group;
    }
    
    public IMcpGroup GetDefaultGroup()
    {
        throw new NotSupportedException();
    }
}
