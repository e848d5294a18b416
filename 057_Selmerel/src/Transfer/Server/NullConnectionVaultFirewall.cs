/*
 * Answers every connection vault query with nothing, whatever the username. List queries return
 * empty arrays, database and REST API lookups by name return null, and the cloud lookup returns a
 * NullFtpConnectInfo.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;

namespace Selmerel.Transfer.Server;

internal class NullConnectionVaultFirewall : IServerComponentConnectionVaultFirewall
{
    public DatabaseInfo[] GetDatabaseConnections(string username) => [];
    
    /// <summary>
    /// Unlike the database and REST API lookups, callers of the single cloud lookup get a non-null
    /// NullFtpConnectInfo object rather than null.
    /// </summary>
    public FtpConnectInfo GetCloudConnection(string username, string name) => new NullFtpConnectInfo();
    
    public FtpConnectInfo[] GetCloudConnections(string username) => [];
    
    public EmailConnectInfo[] GetEmailConnections(string username) => [];
    
    public DatabaseInfo GetDatabaseConnection(string username, string name) => null;

    public RestApiConnectInfo GetRestApiConnection(string username, string name) => null;

    public LLMConnectInfo[] GetLLMConnections(string username) => [];

    public DatabaseInfo[] GetNoSqlConnections(string username) => [];

    public RestApiConnectInfo[] GetRestApiConnections(string username) => [];
}
