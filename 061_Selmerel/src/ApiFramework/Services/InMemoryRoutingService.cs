using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// Mappings live only in this instance's memory, so they are lost on restart and are not shared
    /// across servers.
    /// </summary>
    public class InMemoryRoutingService : IMessageRoutingService
    {
        /// <summary>
        /// A plain Dictionary has no locking, so every access below locks it for concurrent register
        /// and lookup calls.
        /// </summary>
        private readonly Dictionary<Guid, Uri> _sessionToInstanceUri = new Dictionary<Guid, Uri>();

        public void RegisterSession(Guid sessionId, Uri instanceUri)
        {
            // The indexer overwrites, so registering a session again moves it to the new instance
            // instead of throwing.
            lock (_sessionToInstanceUri) _sessionToInstanceUri[sessionId] = instanceUri;
        }

        public void UnregisterSession(Guid sessionId)
        {
            // Removing an unknown session does nothing and does not throw.
            lock (_sessionToInstanceUri) _sessionToInstanceUri.Remove(sessionId);
        }

        public Uri GetInstanceUri(Guid sessionId)
        {
            // Throws KeyNotFoundException for a session that was never registered or was already
            // unregistered.
            lock (_sessionToInstanceUri) return _sessionToInstanceUri[sessionId];
        }
    }
}
