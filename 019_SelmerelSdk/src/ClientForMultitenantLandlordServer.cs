/*
 * Client-side proxy for the multitenant landlord server's REST API. Most methods build a relative
 * URI, either with UriTemplates.BuildUri or as a hand-written query string with escaped values,
 * and pass it with any request body to a helper's Get, Post, Put or Delete. There are three
 * helpers, each rooted at its own service path: tenant, organization and authentication calls go
 * through Helpers, on-prem user account calls through UserManagementHelper, and catalog lookups
 * through ProjectCatalogHelper. LoginUser and LoadPermissions also change the shared
 * JaldaLinContext. LoginUser clears the current user before logging in. LoadPermissions takes an
 * AuthModel such as the one LoginUser returns, stores that identity, and may start loading command
 * permissions.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.Localization;
using static Selmerel.Core.UriTemplates;

namespace Selmerel.Sdk
{
    public class ClientForMultitenantLandlordServer : RestClientBase, ITransferServerMultitenantProxy
    {
        /// <summary>
        /// Rooted at api/MultiTenantUserManagement and used for adding, updating, deleting and
        /// recovering on-prem user accounts.
        /// </summary>
        private RestClientHelpers UserManagementHelper;
        /// <summary>
        /// Rooted at api/ProjectCatalog and used only by the catalog template and tool lookups at
        /// the end of the class.
        /// </summary>
        private RestClientHelpers ProjectCatalogHelper;

        public ClientForMultitenantLandlordServer(string serverUri, string serviceUri = "api/MultiTenant",
            int timeout = 100, bool compressed = false) : base(serverUri, serviceUri, timeout, compressed)
        {
            // All three helpers reuse the base class's Client and timeout, so they share one
            // connection pool. Their paths are fixed strings, and this one does not take the
            // serviceUri argument.
            Helpers = new RestClientHelpers(serverUri, "api/MultiTenant", timeout, Client);
            UserManagementHelper = new RestClientHelpers(serverUri, "api/MultiTenantUserManagement", timeout, Client);
            ProjectCatalogHelper = new RestClientHelpers(serverUri, "api/ProjectCatalog", timeout, Client);
        }

        public Task<ServerVersionResponse> GetServerVersionAsync()
        {
            return Helpers.GetAsync<ServerVersionResponse>(UriTemplates.BuildUri("Version"));
        }

        public IEnumerable<ServiceInfo> GetAllWorkers()
        {
            return Helpers.Get<IEnumerable<ServiceInfo>>(UriTemplates.BuildUri(nameof(GetAllWorkers)));
        }

        public TenantInfoDTO[] LoadTenants(TenantInfoFilter filter)
        {
            // The filter is posted as the request body, so filter fields never have to be encoded
            // into the URL.
            return Helpers.Post<TenantInfoDTO[], TenantInfoFilter>(UriTemplates.BuildUri("AllTenants"), filter);
        }

        public async Task<TenantInfoDTO[]> LoadTenantsAsync(TenantInfoFilter filter)
        {
            return await Helpers.PostAsync<TenantInfoDTO[], TenantInfoFilter>(UriTemplates.BuildUri("AllTenants"), filter);
        }

        public async Task BuildMultitenantDatabase(DatabaseInfo dbInfo)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("BuildMultitenantRepo"), dbInfo);
        }

        public MultitenantConfig GetMultiTenantConfig()
        {
            return Helpers.Get<MultitenantConfig>(UriTemplates.BuildUri("MultiTenantConfig"));
        }

        public User GetUser(string email)
        {
            // The email travels as the POST body rather than in the query string, so it needs no
            // URI escaping.
            return Helpers.Post<User, string>(UriTemplates.BuildUri("GetUser"), email);
        }

        public void SetMultiTenantConfig(MultitenantConfig multiTenantConfig)
        {
            // Uses the same MultiTenantConfig path that GetMultiTenantConfig reads; only the HTTP
            // verb tells the two apart.
            Helpers.Post(UriTemplates.BuildUri("MultiTenantConfig"), multiTenantConfig);
        }

        public void SaveTenantInfo(TenantInfo tenantInfo)
        {
            Helpers.Post(UriTemplates.BuildUri("TenantInfo"), tenantInfo);
        }

        public void CreateOrganization(Organization organizationInfo)
        {
            Helpers.Post(UriTemplates.BuildUri(nameof(Organization)), organizationInfo);
        }

        public Organization GetOrganization(Guid id)
        {
            // A Guid's default string has only hex digits and hyphens, so escaping leaves it
            // unchanged and the request becomes Organization?id= followed by the Guid.
            var uri = $"{nameof(Organization)}?id={Uri.EscapeDataString(id.ToString())}";
            return Helpers.Get<Organization>(uri);
        }

        public async Task DeleteOrganizationAsync(Guid id)
        {
            // The doubled braces in the interpolated string produce a literal {organizationId}
            // placeholder, giving "Organization/{organizationId}" for BuildUri to fill with id.
            await Helpers.DeleteAsync(UriTemplates.BuildUri($"{nameof(Organization)}/{{organizationId}}", id));
        }

        public void UpdateTenantInfo(TenantInfo tenantInfo, bool configureRepo)
        {
            var uri = UriTemplates.BuildUri(nameof(UpdateTenantInfo));
            // configureRepo is handed to the helper in its argument dictionary, apart from the
            // TenantInfo body.
            var args = new Dictionary<string, object> { { "configureRepo", configureRepo } };
            Helpers.Post(uri, tenantInfo, args);
        }

        public async Task DeleteTenantInfoAsync(string tenantId, bool deleteDatabase)
        {
            var uri = "DeleteTenantInfo/{name}/{deleteDb}";
            // The {name} and {deleteDb} placeholders are supplied with tenantId and
            // deleteDatabase, in that order.
            await Helpers.DeleteAsync(UriTemplates.BuildUri(uri, tenantId, deleteDatabase));
        }

        /// <summary>
        /// Any failure, including a timeout or a deserialization error, is reported as an
        /// NotReachable status instead of being thrown, so callers polling server health do not
        /// need a try block.
        /// </summary>
        public override async Task<ServerMonitoringInfo> GetServerInfoAsync()
        {
            try
            {
                return await Helpers.GetAsync<ServerMonitoringInfo>(UriTemplates.BuildUri("ServerInfo"));
            }
            catch (Exception ex)
            {
                // The caught exception is wrapped in ErrorInfo, so the cause of the failure stays
                // available on the returned status.
                return new ServerMonitoringInfo
                {
                    Status = ServerMonitoringStatus.NotReachable,
                    ErrorInfo = new ErrorInfo(ex)
                };
            }
        }

        public AzureToken AuthenticateAzureUser(TokenRequest tokenRequest)
        {
            return Helpers.Post<AzureToken, TokenRequest>(UriTemplates.BuildUri("GetAzureToken"), tokenRequest);
        }

        /// <summary>
        /// Use this method when access token exchanged for user from auth service.
        /// </summary>
        public AzureToken RefreshAzureAuthTokenWithAccessToken(TokenRequest tokenRequest)
        {
            return Helpers.Post<AzureToken, TokenRequest>(UriTemplates.BuildUri("RefreshAzureAuthTokenUsingAccessToken"),
                tokenRequest);
        }

        public AzureToken RefreshAzureAuthToken(TokenRequest tokenRequest, bool IsLocalAccount = false,
            string policyName = "B2C_1_signin_local_account")
        {
            // Booleans format as True or False. With the defaults the URI is
            // RefreshAzureAuthToken?isLocalAccount=False&policyName=B2C_1_signin_local_account.
            string requestUri = $"{"RefreshAzureAuthToken"}?isLocalAccount={IsLocalAccount}" +
                $"&policyName={policyName}";
            return Helpers.Post<AzureToken, TokenRequest>(requestUri, tokenRequest);
        }

        public AzureToken RefreshPublicClientAzureAuthToken(TokenRequest tokenRequest)
        {
            return Helpers.Post<AzureToken, TokenRequest>(UriTemplates.BuildUri("RefreshPublicClientAzureAuthToken"), tokenRequest);
        }

        public AuthModel LoginUser(LoginModel info)
        {
            // The logout runs before the request is sent, so if the login call throws, no earlier
            // user is left in the context.
            JaldaLinContext.UserAccess.LogoutUser();
            return Helpers.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), info);
        }

        /// <summary>
        /// A non-null OrganizationId must be a Guid string, because Guid.Parse throws
        /// FormatException otherwise. The organization is then fetched in a second request through
        /// JaldaLinContext.MultiTenantServer. When OrganizationId is null, the user is stored with
        /// no organization.
        /// </summary>
        public AuthModel LoadPermissions(AuthModel result)
        {
            Organization organization = null;
            if (result.OrganizationId != null)
            {
                var id = Guid.Parse(result.OrganizationId);
                organization = JaldaLinContext.MultiTenantServer.GetOrganization(id);
            }
            JaldaLinContext.UserAccess.SaveUserInfoToContext(result.AuthToken, result.UserName, result.Email, organization, result.IsSuperUser);
            // Command permissions load only when a current server is selected. The lambda is
            // started and not awaited here, so this method can return before the permissions are
            // in place.
            if (JaldaLinContext.Client.Servers?.Current != null)
            {
                AsyncHelpers.Start<Task>(async () =>
                {
                    await JaldaLinContext.UserAccess.LoadCommandPermissions();
                }, default);
            }

            // The same AuthModel instance comes back unchanged; the method's effects are all on
            // the context.
            return result;
        }

        public async Task<bool> CheckIfUserExistsInTenant(string tenantName, string email)
        {
            // Both values are escaped. For example, a tenant name "a b" is sent as
            // tenantName=a%20b.
            string requestUri = $"{"CheckUserExistsInTenant"}?" +
                $"tenantName={Uri.EscapeDataString(tenantName)}&email={Uri.EscapeDataString(email)}";
            return await Helpers.GetAsync<bool>(requestUri);
        }

        public async Task<bool> CheckIfUserAuthorizeForTenant(string tenantName, string email)
        {
            string requestUri = $"{"CheckUserAuthorizeForTenant"}?" +
                $"tenantName={Uri.EscapeDataString(tenantName)}&email={Uri.EscapeDataString(email)}";
            return await Helpers.GetAsync<bool>(requestUri);
        }

        public async Task<User> AuthenticateUserForPortalAsync(string accessToken, Platform platform,
            string username = null)
        {
            // The access token and username are escaped into the query; a null username is sent
            // as an empty value.
            string requestUri = $"{"AuthenticateAzureUser"}?accessToken={Uri.EscapeDataString(accessToken ?? string.Empty)}&" +
                $"platform={platform}&username={Uri.EscapeDataString(username ?? string.Empty)}";
            return await Helpers.GetAsync<User>(requestUri);
        }

        public async Task<User> RegisterOnPremUserAsync(User user, string tenantName)
        {
            // The path is relative to UserManagementHelper's api/MultiTenantUserManagement root,
            // and the tenant name goes in the query string.
            var uri = $"addUser?tenantName={Uri.EscapeDataString(tenantName)}";
            return await UserManagementHelper.PostAsync<User, User>(uri, user);
        }

        public async Task<User> UpdateOnPremUserAsync(User user, string tenantName)
        {
            var uri = $"updateUser?tenantName={Uri.EscapeDataString(tenantName)}";
            // Unlike the other user account calls, this update uses PUT and deserializes the
            // returned User.
            return await UserManagementHelper.PutAsync<User, User>(uri, user);
        }

        public async Task DeleteOnPremUserAsync(User user, string tenantName)
        {
            var uri = $"deleteUser?tenantName={Uri.EscapeDataString(tenantName)}";
            // Deletion is sent as a POST whose body is the whole User object, not as an HTTP
            // DELETE.
            await UserManagementHelper.PostAsync(uri, user);
        }

        public async Task ChangeOnPremUserPasswordAsync(ChangePasswordModel model, string tenantName,
            string usernameOrEmail)
        {
            string requestUri = $"{"changePassword"}?" +
                $"tenantName={Uri.EscapeDataString(tenantName)}&usernameOrEmail={Uri.EscapeDataString(usernameOrEmail)}";
            // usernameOrEmail is escaped into the query string while the password data travels in
            // the body.
            await UserManagementHelper.PostAsync(requestUri, model);
        }

        public async Task SendEmailChangeOTPAsync(ChangeEmailTokenRequestModel model, string tenantName)
        {
            var uri = $"sendEmailChangeOtp?tenantName={Uri.EscapeDataString(tenantName)}";
            await UserManagementHelper.PostAsync(uri, model);
        }

        public async Task VerifyEmailChangeOTPAsync(UserTokenVerificationChangeEmailModel model)
        {
            // Neither verification call sends a tenant name; the model in the body is the whole
            // request.
            var uri = "verifyEmailChangeOTP";
            await UserManagementHelper.PostAsync(uri, model);
        }

        public async Task ChangeEmailAsync(ChangeEmailModel model, string tenantName)
        {
            var uri = $"changeEmail?tenantName={Uri.EscapeDataString(tenantName)}";
            await UserManagementHelper.PostAsync(uri, model);
        }

        public async Task ForgotPasswordAsync(ForgotPasswordModel model, string tenantName)
        {
            var uri = $"forgotPassword?tenantName={Uri.EscapeDataString(tenantName)}";
            await UserManagementHelper.PostAsync(uri, model);
        }

        public async Task VerifyPasswordResetTokenAsync(UserTokenVerificationModel model)
        {
            var uri = "verifyForgotPasswordToken";
            await UserManagementHelper.PostAsync(uri, model);
        }

        public async Task ResetPasswordAsync(ResetPasswordModel model, string tenantName)
        {
            var uri = $"resetPassword?tenantName={Uri.EscapeDataString(tenantName)}";
            await UserManagementHelper.PostAsync(uri, model);
        }

        public async Task<Response<IEnumerable<DataContracts.Server.TemplateCategoryModel>>> GetAllCatalogAiTemplates()
        {
            // The result is wrapped in Response, so callers check its status instead of getting a
            // bare list.
            return await ProjectCatalogHelper.GetAsync<Response<IEnumerable<DataContracts.Server.TemplateCategoryModel>>>(UriTemplates.BuildUri("GetAllCatalogs"));
        }

        public async Task<Response<IEnumerable<DataContracts.Server.TemplateCategoryModel>>> GetAllCatalogAiTools()
        {
            return await ProjectCatalogHelper.GetAsync<Response<IEnumerable<DataContracts.Server.TemplateCategoryModel>>>(UriTemplates.BuildUri("GetAllTools"));
        }

        public async Task<Response<DataContracts.Server.TemplateModel>> GetToolByArtifactPath(string artifactPath)
        {
            // artifactPath is passed in the helper's argument dictionary rather than being
            // concatenated into the URI string.
            var arguments = new Dictionary<string, object>
            {
                {"artifactPath", artifactPath}

            };
            return await ProjectCatalogHelper.GetAsync<Response<DataContracts.Server.TemplateModel>>(UriTemplates.BuildUri(nameof(GetToolByArtifactPath)), arguments);
        }
    }
}
