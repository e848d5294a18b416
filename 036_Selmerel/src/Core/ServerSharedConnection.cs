using Selmerel.DataContracts;

namespace Selmerel.Core
{
    /// <summary>
    /// One shared connection of a deployed shared-connections configuration; DeploymentConfigId is
    /// the Id of its SharedConnectionsDepConfig row.
    /// </summary>
    [PersistableTable]
    public class ServerSharedConnection : PersistableTableBase
    {
        public long DeploymentConfigId { get; set; }

        public string SharedConnectionName { get; set; }

        public ServerSharedConnectionType SharedConnectionType { get; set; }

        public bool IsAuthorizationApplied { get; set; }
    }
}
