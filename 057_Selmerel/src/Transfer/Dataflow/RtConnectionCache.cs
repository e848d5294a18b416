/*
 * Keeps one open runtime database connection per connection detail string. It returns the cached
 * connection on later requests, and when disposed it closes and disposes every connection it
 * holds.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    public class RtConnectionCache : DisposableBase
    {
        private readonly Dictionary<string, IDbConnection> Connections = new Dictionary<string, IDbConnection>();

        public IDbConnection GetConnection(DatabaseInfo dbInfo)
        {
            var details = dbInfo.GetDetail();

            // An empty detail string is rejected before any lookup, so no connection is ever
            // cached under an empty key.
            if (string.IsNullOrEmpty(details))
            {
                throw new TransferException(Localizable.Messages.DatabaseConnectionDetailIsNotProvided.Text);
            }

            // The detail string is the key, so different DatabaseInfo objects with the same detail
            // share one connection.
            if (Connections.TryGetValue(details, out var connection))
            {
                return connection;
            }

            // A connection is created and opened, for runtime use, only when the lookup misses.
            connection = dbInfo.CreateAndOpenConnection(HostConnectionUsage.Runtime);
            Connections.Add(details, connection);

            return connection;
        }

        private void CloseAll()
        {
            foreach (var c in Connections.Values)
            {
                c.Close();
                c.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Connections are closed and disposed before the base class's own disposal runs.
            CloseAll();
            base.Dispose(disposing);
        }
    }
}
