/*
 * Base for serializable agent-side wrappers that register one database object in the shared
 * DbAgentServer.ObjectManager and refer to it afterwards only by Guid. Add stores the object and
 * keeps the returned key in Guid. ProviderType, Touch and Dispose look up the entry by that key,
 * so Add has to run before them. Disposing the wrapper removes the entry from the manager and
 * disposes the object held there.
 */
using System;
using System.Data.Common;
using Selmerel.Core;

namespace Selmerel.Database
{
    [Serializable]
    public class AgentObjectBase : DisposableBase
    {
        /// <summary>
        /// Stays Guid.Empty until Add assigns the key returned by the manager.
        /// </summary>
        public Guid Guid;
        private DataProviderType _ProviderType = DataProviderType.NullProvider;
        public Guid ClientSessionId { get; set; }

        /// <summary>
        /// Looked up from the object manager on first read and kept; if the id is not cached it
        /// stays NullProvider and is looked up again next time.
        /// </summary>
        public DataProviderType ProviderType
        {
            get
            {
                if(_ProviderType == DataProviderType.NullProvider)
                {
                    _ProviderType = DbAgentServer.ObjectManager.GetProviderType(Guid);
                }
                return _ProviderType;
            }
        }

        protected DbCommand GetCommand(Guid guid)
        {
            return DbAgentServer.ObjectManager.GetCommand(guid);
        }

        protected DbConnection GetConnection(Guid guid)
        {
            return DbAgentServer.ObjectManager.GetConnection(guid);
        }


        protected void Touch()
        {
            DbAgentServer.ObjectManager.Touch(Guid);

        }

        /// <summary>
        /// The key is the client's Id when that Id is non-empty. If two wrappers are added with the
        /// same client Id, the second object is not stored, and both wrappers get the key of the
        /// entry that was already there.
        /// </summary>
        protected void Add(IDisposable obj, DbClientInfo client)
        {
            Guid = DbAgentServer.ObjectManager.AddObject(obj, client);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Runs only for explicit disposal. It removes the cache entry and disposes
                // whatever object that entry holds.
                DbAgentServer.ObjectManager.Dispose(Guid);
            }
        }
    }
}
