using System.Collections.Concurrent;

namespace Selmerel.Core.Files
{
    /// <summary>
    /// Idle connections keyed by ConnectInfo.Detail. There is no size limit or expiry, so bags grow
    /// with every returned connection.
    /// </summary>
    public class FsConnectionPool
    {
        private readonly ConcurrentDictionary<string, ConcurrentBag<IFSConnection>> PoolItems =
            new ConcurrentDictionary<string, ConcurrentBag<IFSConnection>>();

        public IFSConnection Get(FtpConnectInfo info, bool useCache = true)
        {
            var detail = info.Detail;
            var connectionList = new ConcurrentBag<IFSConnection>();
            
            connectionList = PoolItems.GetOrAdd(detail, connectionList);

            // A pooled connection is only taken when useCache is true. Otherwise the pool is left
            // as it is and a new one is created.
            if (useCache && connectionList.TryTake(out IFSConnection retConnection))
            {
                return retConnection;
            }

            // A new connection is made by the provider resolved from info. It must be an
            // FSProvider or the cast throws.
            var provider = (FSProvider)info.GetProvider();

            return provider.CreateConnectionForPool(info);
        }

        public void Put(IFSConnection connection)
        {
            // The key comes from the connection's own ConnectInfo, so it goes back to the bag it
            // was taken from.
            var detail = connection.ConnectInfo.Detail;
            var connectionList = new ConcurrentBag<IFSConnection>();
            connectionList = PoolItems.GetOrAdd(detail, connectionList);
            connectionList.Add(connection);
        }
    }
}
