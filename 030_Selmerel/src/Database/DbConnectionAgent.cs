using System;
using System.Data.Common;
using Selmerel.Core;

namespace Selmerel.Database
{
    /// <summary>
    /// Handle for a connection held by the agent's object manager; the Guid keys it there, so a
    /// connection created for a client can later be opened and closed through its Guid alone.
    /// </summary>
    [Serializable]
    public class DbConnectionAgent : AgentObjectBase
    {
        private readonly DbConnection _connection;

        /// <summary>
        /// Creates a connection for the client's provider and registers it with the object manager,
        /// which keys it by the client's id when set.
        /// </summary>
        public DbConnectionAgent(DbClientInfo client)
        {
            _connection = DbAgentServer.DbFactory.CreateConnection(client.ProviderType)
                ?? throw new DbProviderException(string.Format(
                    Localization.Localizable.Messages.DatabaseProviderP0IsNotInstalledOnThisMachine.Text, client.ProviderType));

            Guid = DbAgentServer.ObjectManager.Add(_connection, client);
        }

        /// <summary>
        /// Looks up a connection already registered under connectionGuid.
        /// </summary>
        public DbConnectionAgent(Guid connectionGuid)
        {
            Guid = connectionGuid;
            _connection = DbAgentServer.ObjectManager.GetConnection(connectionGuid);
        }

        /// <summary>
        /// Opens the connection with the connection string and access token the client sent.
        /// </summary>
        public void Open(AgentConnectionProperties properties)
        {
            if (!string.IsNullOrEmpty(properties?.ConnectionString))
                _connection.ConnectionString = properties.ConnectionString;

            if (!string.IsNullOrEmpty(properties?.AccessToken) && _connection is Microsoft.Data.SqlClient.SqlConnection sqlConnection)
                sqlConnection.AccessToken = properties.AccessToken;

            _connection.Open();
        }

        public void Close()
        {
            _connection.Close();
        }
    }
}
