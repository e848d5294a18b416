namespace Selmerel.Core
{
    /// <summary>
    /// Stored deployment configuration of shared connections; links a deployment id to its
    /// deployment file path. Its connections are ServerSharedConnection rows.
    /// </summary>
    [PersistableTable]
    public class SharedConnectionsDepConfig : PersistableTableBase
    {
        public long DeploymentId { get; set; }

        public string DepFilePath { get; set; }
    }
}
