/*
 * Serializable snapshot of a connection: connection string, timeout, database, data source, server
 * version, System.Data ConnectionState and access token.
 */
using System.Data;

namespace Selmerel.Core
{
    [Serializable]
    public class AgentConnectionProperties
    {
        public string ConnectionString { get; set; }
        public int ConnectionTimeout { get; set; }
        public string Database { get; set; }
        public string DataSource { get; set; }
        public string ServerVersion { get; set; }
        public ConnectionState State { get; set; }
        public string AccessToken { get; set; }
    }
}
