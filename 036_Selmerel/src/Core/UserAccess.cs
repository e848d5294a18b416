/*
 * Keeps client-side login state: the auth token, two command-permission maps and basic user
 * details by user name. The login methods store a token and copy user details into the shared
 * UserContext. LoadCommandPermissions then fills the maps from the current server, and LogoutUser
 * clears the token and resets the connection and context fields. Active Directory login refreshes
 * an OAuth2 token from the current server's cluster settings.
 */
using System.Xml.Serialization;
using Selmerel.Localization;
using Selmerel.Events.ErrorEvents;
using Selmerel.DataContracts.Authentication;
using Selmerel.DataContracts;

namespace Selmerel.Core
{
    public class UserAccess
    {
        #region Login/out
        public string AuthToken { get; set; }
        /// <summary>
        /// LoadCommandPermissions does nothing unless this is true.
        /// </summary>
        public bool IsUserLoggedIn => !string.IsNullOrWhiteSpace(AuthToken);
        public Dictionary<string, ResourcePermission> CommandPermissions { get; set; }
        public Dictionary<string, ResourcePermission> AllCommandPermissions { get; set; }
        public static UserContext UserContext => JaldaLinContext.Client.UserContext;
        public string CurrentlyLoggedInUser { get; set; }

        /// <summary>
        /// Three server calls run in order. Permitted commands arrive as (name, authorized,
        /// description) tuples. A ServiceException clears the token on the shared
        /// JaldaLinContext.UserAccess instance and is rethrown. Missing-tenant and cancellation
        /// exceptions are swallowed and leave both maps as they were.
        /// </summary>
        public async Task LoadCommandPermissions()
        {
            try
            {
                if (!IsUserLoggedIn)
                    return;

                var permittedCommands = await JaldaLinContext.Client.Servers.CurrentAsync.GetAllPermittedCommandsAsync();

                var hasTenantManagementRight = await JaldaLinContext.Client.Servers.CurrentAsync.AllowTenantManagement();
                // Set before the maps are built, so it stays set even if the resource call fails.
                JaldaLinContext.Client.AllowTenantAdministration = hasTenantManagementRight;

                var allCommands = await JaldaLinContext.Client.Servers.CurrentAsync.GetResourcesAsync(SecurableResourceType.Cmd);

                CommandPermissions = permittedCommands.Select(i => new ResourcePermission
                {
                    IsAuthorized = i.Item2,
                    CommandName = i.Item1,
                    Description = i.Item3
                })
                    .ToDictionary(r => r.CommandName);

                // Lists every command resource with IsAuthorized false; the actual rights are in
                // CommandPermissions. Duplicate command names make ToDictionary throw.
                AllCommandPermissions = allCommands.Select(i => new ResourcePermission()
                {
                    IsAuthorized = false,
                    CommandName = i.Name,
                    Description = i.Description
                }).ToDictionary(r => r.CommandName);
            }
            catch (ServiceException)
            {
                JaldaLinContext.UserAccess.AuthToken = string.Empty;
                throw;
            }
            catch (ActiveTenantRequiredException) { }
            catch (TaskCanceledException) { }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// AllCommandPermissions and UserInfos are kept. Tenant and server connection state are
        /// reset only for cloud deployments. NeedsSaving flags the changed context.
        /// </summary>
        public void LogoutUser()
        {
            AuthToken = String.Empty;
            CommandPermissions = null;

            if (JaldaLinContext.IsCloudDeployment)
            {
                JaldaLinContext.Client.TenantName = null;
                if (JaldaLinContext.Client.Servers.Current != null)
                {
                    JaldaLinContext.Client.Servers.Current.IsConnected = false;
                    JaldaLinContext.Client.Servers.Current.ServerInfo.ServerName = null;
                }
            }

            if (JaldaLinContext.UseAzureAuthForTenant)
            {
                JaldaLinContext.Client.UserContext.WebAuthentication = null;
            }

            JaldaLinContext.Client.UserContext.Organization = null;

            JaldaLinContext.Client.UserContext.IsB2CLocalAccount = null;
            JaldaLinContext.Client.UserContext.B2CPolicyName = null;
            JaldaLinContext.Client.UserContext.NeedsSaving = true;
        }

        /// <summary>
        /// Treated as empty when there is no OAuth2 authenticator info, or when its Users-type info
        /// lacks the required data.
        /// </summary>
        private static bool IsClusterSettingsEmpty(ClusterSettings clusterSettings)
        {
            var oauth2AuthenticationProtocol = clusterSettings?.OAuth2Authentication?.OAuth2AuthenticatorInfo;

            if (oauth2AuthenticationProtocol == null)
            {
                return true;
            }

            oauth2AuthenticationProtocol = oauth2AuthenticationProtocol.GetOAuth2AuthenticatorInfoType(OAuth2AuthenticatorInfoType.Users);
            return !oauth2AuthenticationProtocol.RequiredInfoProvided();
        }

        /// <summary>
        /// An empty token changes nothing; a null user stores only the token. An existing UserInfos
        /// entry is removed first so that Add does not throw and the latest details win.
        /// </summary>
        public void LoginUser(string token, string user, string email, bool isSuperUser)
        {
            if (string.IsNullOrEmpty(token))
                return;
            AuthToken = (string)token.Clone();
            if (user != null)
            {
                UserContext.Name = user;
                UserContext.Email = email;
                UserContext.IsAdminUser = isSuperUser;

                if (UserInfos.ContainsKey(user))
                {
                    UserInfos.Remove(user);
                }
                UserInfos.Add(user, new UserBasicInfo
                {
                    Email = email,
                    UserName = user,
                    isSuperUser = isSuperUser
                });
            }
        }

        /// <summary>
        /// Same flow as LoginUser, but it also stores the organization, and a null isSuperUser
        /// counts as false.
        /// </summary>
        public void SaveUserInfoToContext(string token, string user, string email, Organization organization, bool? isSuperUser = false)
        {
            if (string.IsNullOrEmpty(token))
                return;

            AuthToken = (string)token.Clone();

            if (user != null)
            {
                UserContext.Name = user;
                UserContext.Email = email;
                UserContext.IsAdminUser = isSuperUser ?? false;
                UserContext.Organization = organization;

                if (UserInfos.ContainsKey(user))
                {
                    UserInfos.Remove(user);
                }

                UserInfos.Add(user, new UserBasicInfo
                {
                    Email = email,
                    UserName = user,
                    isSuperUser = isSuperUser ?? false
                });
            }
        }

        public async Task LoginUserActiveDirectoryAsync()
        {
            var clusterSettings = JaldaLinContext.Client.Servers.Current?.ClusterSettings;

            // A null cluster setting also counts as empty, so past this check the settings and
            // their OAuth2 section exist.
            if (IsClusterSettingsEmpty(clusterSettings))
            {
                throw new SelmerelApiBadRequestException(Localizable.Messages.AzureCredentialsUnConfigured.Text);
            }

            var adSettings = clusterSettings?.OAuth2Authentication;
            var webAuthentication = JaldaLinContext.UserContext?.WebAuthentication;

            await adSettings?.RefreshAccessToken(OAuth2AuthenticatorProtocol.Login, adSettings.OAuth2AuthenticatorInfo, webAuthentication);
        }

        /// <summary>
        /// Keyed by user name and written only by the two login methods.
        /// </summary>
        public Dictionary<string, UserBasicInfo> UserInfos = new Dictionary<string, UserBasicInfo>();
        #endregion
    }

    public class UserBasicInfo
    {
        public string UserName { get; set; }

        public string Email { get; set; }

        public bool isSuperUser { get; set; }
    }
}
