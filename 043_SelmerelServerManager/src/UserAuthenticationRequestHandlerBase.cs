/*
 * Shared contract for user authentication handlers: subclasses implement lookup, loading and
 * registration, while the base constructor supplies an empty Users map and the current server
 * proxy.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public abstract class UserAuthenticationRequestHandlerBase
    {
        public abstract Task<IEnumerable<string>> GetAllUsersInActiveDirectoryAsync();

        public abstract void LoadUsers();

        public abstract User TryGetUser(string userEmailId);

        public abstract Task RegisterUser(string email);
        
        protected abstract User CreateUser(string email);
        
        public abstract bool IsBadRequest();

        public abstract string GetSettingsUnConfiguredError();

        public abstract string GetServerUnreachableError();

        public Dictionary<string, User> Users { get; set; }

        protected ITransferServerProxy Server { get; set; }

        public UserAuthenticationProvider UserAuthenticationProvider { get; set; }
        /// <summary>
        /// Runs before any derived constructor body, so subclasses can use Server and Users there.
        /// Server is read once, so a later current-server change is not seen unless Server is set
        /// again.
        /// </summary>
        public UserAuthenticationRequestHandlerBase()
        {
            Users = new Dictionary<string, User>();
            Server = JaldaLinContext.Client.Servers.Current;
        }
    }
}
