/*
 * Maps each shared connection type to its connection manager. At construction it creates one
 * manager of each of six kinds, all sharing the given FileContext, and hands them out by type.
 */
using System.Collections.Generic;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer
{
    public class ConnectionManagerFactory
    {
        private readonly IDictionary<ServerSharedConnectionType, object> _managers;

        public ConnectionManagerFactory(FileContext fileContext)
        {
            // Values are stored as object and cast on lookup; each factory owns its own manager
            // instances, though CloudConnectionManager's cache is static.
            this._managers = new Dictionary<ServerSharedConnectionType, object>
            {
                { ServerSharedConnectionType.Database, new DbConnectionManager(fileContext) },
                { ServerSharedConnectionType.CloudFile, new CloudConnectionManager(fileContext) },
                { ServerSharedConnectionType.RestApi, new RestApiConnectionManager(fileContext) },
                { ServerSharedConnectionType.Email, new EmailConnectionManager(fileContext) },
                { ServerSharedConnectionType.LLM, new LLMConnectionManager(fileContext) },
                { ServerSharedConnectionType.NoSql, new NoSqlConnectionManager(fileContext) }
            };
        }

        public IConnectionManager GetConnectionManager(ServerSharedConnectionType connectionType)
        {
            // A type with no entry returns null rather than throwing.
            return _managers.TryGetValue(connectionType, out object manager) ? (IConnectionManager)manager : null;
        }
    }
}
