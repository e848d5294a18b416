using Selmerel.Core;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.Sdk;

namespace Selmerel.ServerManager
{
    public class ServerBrowserDictionaryBuilder
    {
        private ServerBrowserResource _DeploymentDictionary;

        private ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers.CurrentAsync;

        /// <summary>
        /// Returns the new list of deployments with updated details. The 'loadLatest' flag if true, indicates that only in memory deployables are returned.
        /// This results in a faster result and the deployables are subsequently updated as well, in memory.
        /// </summary>
        public async Task<ServerBrowserResource> GetData(bool loadLatest)
        {
            // True reuses and extends the cached resource with only the latest deployables; false
            // discards the cache and reloads everything.
            var returnData = loadLatest ? await ReturnLast() : await ReturnAll();
            return returnData;
        }

        /// <summary>
        /// Returns and loads the last in memory provider(s).
        /// </summary>
        /// <returns>A <see cref="Task"/> of new <see cref="ServerBrowserResource"/></returns>
        private async Task<ServerBrowserResource> ReturnLast()
        {
            var returnVal = await ServerAsync.LoadServerBrowserTreeDeployables(true);

            // Created lazily so a first call with loadLatest true still has something to append to
            // and return.
            _DeploymentDictionary ??= new ServerBrowserResource();

            if (returnVal != null)
            {
                // A null result leaves the cached resource unchanged and it is returned as is.
                _DeploymentDictionary?.AppendLast(returnVal);
            }

            return _DeploymentDictionary;
        }

        /// <summary>
        /// Returns all the available data in the server.
        /// </summary>
        /// <returns>The <see cref="ServerBrowserResource"/> object populated with the latest/available data</returns>
        private async Task<ServerBrowserResource> ReturnAll()
        {
            try
            {
                // The cache is reset before the request, so if it throws, the previous data is not
                // kept.
                _DeploymentDictionary = new ServerBrowserResource();
                var serverData = await ServerAsync.LoadServerBrowserTreeDeployables(false);

                if (serverData != null)
                {
                    // The server object replaces the cache rather than being merged, so later
                    // appends go into this instance.
                    _DeploymentDictionary = serverData;
                }

                return _DeploymentDictionary;
            }
            catch (ServiceException ex) when (ex.ResponseCode == 401)
            {
            }

            // Reached only after a 401; the caller gets an empty resource that is not stored in
            // the cache.
            return new ServerBrowserResource();
        }
    }
}
