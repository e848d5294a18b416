using Selmerel.Core;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.Sdk;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Thin loader over the current server proxy; the proxy is re-read on every call, so a server
    /// switch takes effect on the next load.
    /// </summary>
    public class ServerBrowserDataBuilder
    {
        /// <summary>
        /// Gets the ITransferServerProxyAsync interface with the current logged in user.
        /// </summary>
        private ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers.CurrentAsync;

        /// <summary>
        /// Gets the user filter to load users.
        /// </summary>
        /// <returns>The user filter</returns>
        private UserQueryFilter GetUserFilter() => new UserQueryFilter();

        /// <summary>
        /// Loads the list of deployments from the server.
        /// </summary>
        public async Task<Deployment[]> LoadDeploymentsAsync()
        {
            var deployments = await ServerAsync.LoadDeploymentsAsync(); 
            
            return deployments;
        }

        /// <summary>
        /// Loads the list of users from server.
        /// </summary>
        /// <returns>User array</returns>
        public async Task<User[]> LoadUserListAsync()
        {
            try
            {
                // A 401 means the logged-in user may not list users; an empty array lets the
                // browser still build without a users branch, while any other failure propagates.
                return await ServerAsync.LoadUsersAsync(GetUserFilter());
            }
            catch (ServiceException ex) when (ex.ResponseCode == 401)
            {
                return [];
            }
        }

        /// <summary>
        /// Loads the list of roles from the server.
        /// </summary>
        /// <returns>Role array</returns>
        public async Task<Role[]> LoadRoleListAsync()
        {
            try
            {
                // As with users, only a 401 is turned into an empty array; other service errors
                // reach the caller.
                return await ServerAsync.LoadRolesAsync();
            }
            catch (ServiceException ex) when (ex.ResponseCode == 401)
            {
                return [];
            }
        }
    }
}
