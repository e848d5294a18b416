using System;
using System.Collections.Generic;
using Selmerel.DataContracts;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Selmerel.Core.Multitenancy;

namespace Selmerel.Core
{
    /// <summary>
    /// This is the interface for the multitenant transfer server
    /// </summary>
    public interface ITransferServerMultitenantProxy:IProxyBase
    {
        /// <summary>
        /// Get multitenant configuration (set by the Multitenant portal).
        /// </summary>
        /// <returns>MultiTenantConfig</returns>
        MultitenantConfig GetMultiTenantConfig();

        /// <summary>
        /// Set multitenant config
        /// </summary>
        /// <param name="multiTenantConfig"></param>
        void SetMultiTenantConfig(MultitenantConfig multiTenantConfig);
        
        /// <summary>
        /// Deletes the tenant info. The tenant's database is deleted as well only when
        /// deleteDatabase is true.
        /// </summary>
        Task DeleteTenantInfoAsync(string tenantId, bool deleteDatabase);

        /// <summary>
        /// Allows the client to authenticate the user against Azure AD
        /// </summary>
        /// <param name="tokenRequest">contains the code and others needed to make a request to the server</param>
        /// <returns>AzureToken</returns>
        AzureToken AuthenticateAzureUser(TokenRequest tokenRequest);

        /// <summary>
        /// Allows the client to authenticates the user against the database active directory
        /// </summary>
        /// <param name="info">login info containing username and password</param>
        /// <returns>AuthModel</returns>
        AuthModel LoginUser(LoginModel info);

        /// <summary>
        /// Acquires a new token from the server based on the provided access token and refresh token
        /// </summary>
        /// <param name="tokenRequest">contains the refresh token and the access token</param>
        /// <returns>AzureToken</returns>
        AzureToken RefreshAzureAuthTokenWithAccessToken(TokenRequest tokenRequest);

        /// <summary>
        /// Acquires a new token from the server based on the provided refresh token
        /// </summary>
        /// <param name="tokenRequest">contains the refresh token</param>
        /// <param name="IsLocalAccount">should the token be obtained using a local account</param>
        /// <param name="policyName">The policy to be used to refresh</param>
        /// <returns>AzureToken</returns>
        AzureToken RefreshAzureAuthToken(TokenRequest tokenRequest, bool IsLocalAccount, string policyName);

        /// <summary>
        /// Acquires a new token from the server based on the provided refresh token
        /// </summary>
        /// <param name="tokenRequest">contains the refresh token</param>
        /// <returns>AzureToken</returns>
        AzureToken RefreshPublicClientAzureAuthToken(TokenRequest tokenRequest);
        
        /// <summary>
        /// Gets a list of all the tenants the user has access to
        /// </summary>
        /// <param name="filter">Tenant filter</param>
        /// <returns></returns>
        Task<TenantInfoDTO[]> LoadTenantsAsync(TenantInfoFilter filter);

        /// <summary>
        /// Gets a list of all the tenants the user has access to
        /// </summary>
        /// <param name="filter">Tenant filter</param>
        /// <returns></returns>
        TenantInfoDTO[] LoadTenants(TenantInfoFilter filter);

        /// <summary>
        /// Gets the User Information based on email
        /// </summary>
        /// <param name="email">The email of the user</param>
        /// <returns>A user</returns>
        User GetUser(string email);

        /// <summary>
        /// Checks if a user exists in the tenant
        /// </summary>
        /// <param name="tenantName">The name of the tenant</param>
        /// <param name="email">The email/ObjectId from azure/User to check</param>
        /// <returns></returns>
        Task<bool> CheckIfUserExistsInTenant(string tenantName, string email);

        /// <summary>
        /// Checks if the user has access to the tenant
        /// </summary>
        /// <param name="tenantName">The name of the tenant</param>
        /// <param name="email">The email/ObjectId from azure/User to check</param>
        /// <returns></returns>
        Task<bool> CheckIfUserAuthorizeForTenant(string tenantName, string email);
        
        /// <summary>
        /// Creates a new organization on the middle-ware database.
        /// </summary>
        /// <param name="organizationInfo">Name of the new organization.</param>
        void CreateOrganization(Organization organizationInfo);
        
        /// <summary>
        /// Gets the organization from the database based upon organization id.
        /// </summary>
        /// <param name="id">Id of the organization to fetch.</param>
        /// <returns>Organization</returns>
        Organization GetOrganization(Guid id);
        /// <summary>
        /// Registers an on-premises user in the named tenant.
        /// </summary>
        Task<User> RegisterOnPremUserAsync(User user, string tenantName);

        /// <summary>
        /// Updates an on-premises user in the named tenant.
        /// </summary>
        Task<User> UpdateOnPremUserAsync(User user, string tenantName);
        
        /// <summary>
        /// Deletes an on-premises user from the named tenant.
        /// </summary>
        Task DeleteOnPremUserAsync(User user, string tenantName);
        
        /// <summary>
        /// Changes the password of an on-premises user, chosen by user name or email.
        /// </summary>
        Task ChangeOnPremUserPasswordAsync(ChangePasswordModel model, string tenantName, string usernameOrEmail);
        
        /// <summary>
        /// Sends a one-time password to confirm an email change. VerifyEmailChangeOTPAsync then
        /// checks it.
        /// </summary>
        Task SendEmailChangeOTPAsync(ChangeEmailTokenRequestModel model, string tenantName);
        
        /// <summary>
        /// Checks the email-change one-time password. ChangeEmailAsync applies the change.
        /// </summary>
        Task VerifyEmailChangeOTPAsync(UserTokenVerificationChangeEmailModel model);
        
        /// <summary>
        /// Changes the user's email in the tenant.
        /// </summary>
        Task ChangeEmailAsync(ChangeEmailModel model, string tenantName);
        
        /// <summary>
        /// Starts the password reset flow for the tenant.
        /// </summary>
        Task ForgotPasswordAsync(ForgotPasswordModel model, string tenantName);
        
        /// <summary>
        /// Checks the password reset token before ResetPasswordAsync is called.
        /// </summary>
        Task VerifyPasswordResetTokenAsync(UserTokenVerificationModel model);
        
        /// <summary>
        /// Resets the password in the tenant.
        /// </summary>
        Task ResetPasswordAsync(ResetPasswordModel model, string tenantName);
        
        /// <summary>
        /// Returns the server version.
        /// </summary>
        Task<ServerVersionResponse> GetServerVersionAsync();
        
        /// <summary>
        /// Lists the worker services.
        /// </summary>
        IEnumerable<ServiceInfo> GetAllWorkers();

        /// <summary>
        /// Authenticates the access token for the portal on the given platform. When username is
        /// null, no user name is given.
        /// </summary>
        Task<User> AuthenticateUserForPortalAsync(string accessToken, global::Platform platform, string? username = null);
        /// <summary>
        /// Returns the categories of AI templates in the catalog.
        /// </summary>
        Task<Response<IEnumerable<Selmerel.DataContracts.Server.TemplateCategoryModel>>> GetAllCatalogAiTemplates();
        /// <summary>
        /// Returns the categories of AI tools in the catalog.
        /// </summary>
        Task<Response<IEnumerable<Selmerel.DataContracts.Server.TemplateCategoryModel>>> GetAllCatalogAiTools();
        /// <summary>
        /// Loads the tool that matches the artifact path.
        /// </summary>
        Task<Response<Selmerel.DataContracts.Server.TemplateModel>> GetToolByArtifactPath(string artifactPath);
    }
}
