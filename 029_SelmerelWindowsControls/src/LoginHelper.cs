/*
 * Turns a completed login into the application's signed-in state. The access token is stored, the
 * user is fetched from the multi-tenant server and checked for eligibility, and then the shared
 * user context is filled and saved. Both PerformPostLoginOperations overloads follow that order.
 * The web-authentication overload also records the authentication on the context and always
 * remembers the login.
 */
using System;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.WindowsControls;

public static class LoginHelper
{
	public static void PerformPostLoginOperations(WebAuthentication authentication)
	{
		string userEmail = authentication.UserName?.Value;
		JaldaLinContext.UserAccess.AuthToken = authentication.AccessToken;

		User userDetails = JaldaLinContext.MultiTenantServer.GetUser(userEmail);

		// Runs before the blank-email check, so a null user reports not authorized rather than no
		// user exists.
		CheckIfUserIsEligibleToConnect(userDetails);

		if (string.IsNullOrWhiteSpace(userEmail))
		{
			throw new CPException(Localizable.Messages.LoginFailedNoUserExist.Text);
		}

		SetUserContextAuthenticationProperties(authentication);
		HandleSuccessfulLogin(userDetails, true);
	}

	public static void PerformPostLoginOperations(AuthModel model, bool rememberMe = true)
	{
		string userEmail = model.Email;
		JaldaLinContext.UserAccess.AuthToken = model.AuthToken;
		User userDetails = JaldaLinContext.MultiTenantServer.GetUser(userEmail);

		CheckIfUserIsEligibleToConnect(userDetails);

		if (string.IsNullOrWhiteSpace(userEmail))
		{
			throw new CPException(Localizable.Messages.LoginFailedNoUserExist.Text);
		}

		HandleSuccessfulLogin(userDetails, rememberMe);
	}

	private static void CheckIfUserIsEligibleToConnect(User userDetails)
	{
		if (userDetails == null)
		{
			throw new CPException(Localizable.Messages.YouAreNotAuthorizedToPerformThisAction.Text);
		}

		// A user with an organization is refused unless the license allows client preview or the
		// server is embedded, while a user with a null or empty organization id passes. For
		// example, OrganizationId null passes, and a non-empty Guid fails when preview is off on a
		// non-embedded server.
		if (!JaldaLinContext.Client.LicenseManager.AllowClientPreview && !PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager) && (userDetails == null || !(userDetails.OrganizationId == Guid.Empty || !userDetails.OrganizationId.HasValue)))
		{
			throw new CPException(Localizable.Messages.YouAreNotAllowedToMoveForward.Text);
		}
	}

	private static void HandleSuccessfulLogin(User user, bool rememberMe)
	{
		AuthModel result = new AuthModel
		{
			UserName = user.UserName,
			IsSuperUser = user?.IsSuperUser,
			Email = user.NormalizedEmailAddress.ToLower(),
			OrganizationId = user.OrganizationId.ToString()
		};

		LoginModel model = GetLoginModel(user.UserName, rememberMe);
		SetUserContext(result, model);
		UserOptions.Refresh();
	}

	public static void SetUserContext(AuthModel result, LoginModel model)
	{
		Organization organization = null;
		if (Guid.TryParse(result.OrganizationId, out Guid tenantId))
		{
			organization = JaldaLinContext.MultiTenantServer.GetOrganization(tenantId);
		}

		UserContext userContext = JaldaLinContext.Client.UserContext;
		userContext.LogonStatus = LogonStatus.LoggedIn;
		userContext.LoginTime = DateTime.UtcNow;
		userContext.Name = result.UserName;
		userContext.Email = result.Email;
		userContext.IsAdminUser = result.IsSuperUser.GetValueOrDefault();
		userContext.AutoLogin = model.RememberMe;
		userContext.NeedsSaving = true;
		userContext.Organization = organization;

		UserOptions.SaveOptions(true);
		UserInfo.CurrentUser = userContext.ToUserInfo();
	}

	private static LoginModel GetLoginModel(string user, bool rememberMe)
	{
		LoginModel model = new LoginModel
		{
			User = user,
			RememberMe = rememberMe
		};

		model.SetPasswordOptional();
		return model;
	}

	private static void SetUserContextAuthenticationProperties(WebAuthentication authentication)
	{
		// The authentication is kept only when AutoLogin is on. At this point AutoLogin still
		// holds its value from before this login, because HandleSuccessfulLogin sets it
		// afterwards.
		JaldaLinContext.Client.UserContext.WebAuthentication = JaldaLinContext.Client.UserContext.AutoLogin ? authentication : null;
		JaldaLinContext.Client.UserContext.UserAuthenticationProvider = "AzureAuthentication";
	}

	private static bool TryCreateOrganization()
	{
		var formOrganization = new FormOrganizationInputWPF
		{
			WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
		};

		return formOrganization.ShowDialog().Value;
	}
}
