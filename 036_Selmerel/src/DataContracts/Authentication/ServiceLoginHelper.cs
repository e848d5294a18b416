/*
 * Completes a login after authentication, from either web authentication or an AuthModel. Both
 * paths store the token on the shared UserAccess, look the user up on the multi-tenant server and
 * reject unknown users or users without an organization. They then fill the client's UserContext
 * through HandleSuccessfulLogin and SetClient. The AuthModel path also logs out and reloads
 * permissions on the current server, and turns any failure into a ServiceException.
 */
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.Events.ErrorEvents;
using Selmerel.Localization;

namespace Selmerel.DataContracts.Authentication
{
    public static class ServiceLoginHelper
    {
        /// <summary>
        /// The token is stored before any check, so it stays set even when the login is then
        /// rejected. The user is looked up before the blank-name check, so a null name reaches
        /// GetUser. WebAuthentication is kept only when AutoLogin is on.
        /// </summary>
        public static void PerformPostLoginOperations(WebAuthentication authentication)
        {
            var user = authentication.UserName?.Value;
            JaldaLinContext.UserAccess.AuthToken = authentication.AccessToken;
            var userDetails = JaldaLinContext.MultiTenantServer.GetUser(user);
            CheckIfUserIsEligibleToConnect(userDetails);

            if (string.IsNullOrWhiteSpace(user))
            {
                throw new ServerException(Localizable.Messages.LoginFailedNoUserExist.Text);
            }

            JaldaLinContext.Client.UserContext.WebAuthentication = JaldaLinContext.Client.UserContext.AutoLogin ? authentication : null;
            JaldaLinContext.Client.UserContext.UserAuthenticationProvider = "AzureAuthentication";
            HandleSuccessfulLogin(userDetails);
        }

        /// <summary>
        /// A null user gets the not-authorized message; a missing or empty organization id gets the
        /// no-user message.
        /// </summary>
        private static void CheckIfUserIsEligibleToConnect(User userDetails)
        {
            if(userDetails is null)
            {
                throw new ServerException(Localizable.Messages.YouAreNotAuthorizedToPerformThisAction.Text);
            }
            if (userDetails is null || userDetails.OrganizationId is null || userDetails.OrganizationId.Value == Guid.Empty) 
            {
                throw new ServerException(Localizable.Messages.LoginFailedNoUserExist.Text);
            }
        }

        /// <summary>
        /// Every failure, including the not-authorized one, is rethrown as a ServiceException
        /// carrying only the message. The not-authorized case first raises a HandledExceptionEvent.
        /// </summary>
        public static void PerformPostLoginOperations(AuthModel model)
        {
            try
            {
                JaldaLinContext.UserAccess.AuthToken = model.AuthToken;
                User userDetails = JaldaLinContext.MultiTenantServer.GetUser(model.Email);

                if (userDetails == null)
                {
                    var exception = new ServerException(Localizable.Messages.YouAreNotAuthorizedToPerformThisAction.Text);
                    JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(exception));
                    throw exception;
                }

                if (userDetails is null || userDetails.OrganizationId is null || userDetails.OrganizationId.Value == Guid.Empty)
                {
                    throw new ServerException(Localizable.Messages.YouDontBelongToAnyOrganization.Text);
                }

                if (string.IsNullOrWhiteSpace(model.Email))
                {
                    throw new ServerException(Localizable.Messages.LoginFailedNoUserExist.Text);
                }

                RefreshUserSession(model.AuthToken, userDetails);
                HandleSuccessfulLogin(userDetails);
            }
            catch (Exception ex)
            {
                throw new ServiceException(ex.Message);
            }
        }

        /// <summary>
        /// The email is lowercased from the normalized address. The organization id becomes a
        /// string that SetClient parses back. GetLoginModel sets RememberMe, so AutoLogin always
        /// ends up true on these paths.
        /// </summary>
        private static void HandleSuccessfulLogin(User user)
        {
            var result = new AuthModel { UserName = user.UserName };
            result.IsSuperUser = user?.IsSuperUser;
            result.Email = user.NormalizedEmailAddress.ToLower();
            result.OrganizationId = user.OrganizationId.ToString();

            var model = GetLoginModel(user.UserName);
            SetClient(result, model);
        }

        /// <summary>
        /// result.OrganizationId must hold a Guid string, or Guid.Parse throws. LoginTime is
        /// recorded in UTC.
        /// </summary>
        public static void SetClient(AuthModel result, LoginModel model)
        {
            var organization = JaldaLinContext.MultiTenantServer.GetOrganization(Guid.Parse(result.OrganizationId));

            JaldaLinContext.Client.UserContext.LogonStatus = LogonStatus.LoggedIn;
            JaldaLinContext.Client.UserContext.LoginTime = DateTime.UtcNow;
            JaldaLinContext.Client.UserContext.Name = result.UserName;
            JaldaLinContext.Client.UserContext.Email = result.Email;
            JaldaLinContext.Client.UserContext.IsAdminUser = result.IsSuperUser ?? false;
            JaldaLinContext.Client.UserContext.AutoLogin = model.RememberMe;
            JaldaLinContext.Client.UserContext.NeedsSaving = true;
            JaldaLinContext.Client.UserContext.Organization = organization;
        }

        private static LoginModel GetLoginModel(string user)
        {
            var model = new LoginModel { User = user, RememberMe = true };
            model.SetPasswordOptional();
            return model;
        }

        /// <summary>
        /// Logs out the current server before loading permissions with the new token; with no
        /// current server, nothing happens.
        /// </summary>
        private static void RefreshUserSession(string accessToken, User userDetails)
        {
            var server = JaldaLinContext.Client.Servers.Current;
            server?.LogoutUser();

            if (server == null)
            {
                return;
            }

            server.LoadPermissions(new AuthModel
            {
                AuthToken = accessToken,
                UserName = userDetails?.UserName,
                Email = userDetails?.EmailAddress,
                IsSuperUser = userDetails?.IsSuperUser
            });
        }
    }
}
