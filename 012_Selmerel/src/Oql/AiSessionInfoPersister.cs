/*
 * Stores AI session records through the parameterized base persister. One method opens its own
 * connection to update a record. The other returns the sessions whose agent name matches the given
 * value.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Oql;

public class AiSessionInfoPersister(DatabaseInfo dbInfo) : DbPersisterWithParams<AiSessionInfo>(dbInfo)
{
    public void UpdateSessionInfo(AiSessionInfo aiSessionInfo)
    {
        using var connection = DbInfo.CreateAndOpenConnection();
        base.Update(aiSessionInfo, connection);
    }

    public IEnumerable<AiSessionInfo> GetSessionsByAgent(string agentName)
    {
        var persister = new AiSessionInfoPersister(DbInfo);
        using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.Other);
        var filter = new AiSessionInfoFilter { AgentName = agentName };

        return persister.Query(filter, connection);
    }
}
