/*
 * Carries out login against a transfer server, choosing Lorlavia credentials, Windows, Azure or
 * local-account authentication from AuthProvider. Each successful path records the provider in the
 * client's user context and raises OnLoginComplete with OK. A null login result throws CPException
 * with a localized message. The remember-me state is read from and written to
 * JaldaLinContext.Client.UserContext.AutoLogin.
 */
using System;
using System.Security.Principal;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;
using Selmerel.UserInterface.WPF;

namespace Selmerel.WindowsControls;

public class RestUserSimpleLoginControlForTransferServerWPF : RestUserSimpleLoginControlWPF
{
    protected override bool RememberMeChecked => JaldaLinContext.Client.UserContext.AutoLogin;

    protected override bool RememberMeVisible => UserOptions.Instance.AutoConnectToServer;

    protected override void SetConnectAgain(bool value)
    {
        JaldaLinContext.Client.ConnectAgain = value;
    }

    protected override void PerformLogin()
    {
        // Any provider value without a case here throws NotImplementedException, so a new enum
        // member needs its own branch.
        switch (AuthProvider)
        {
            case Core.UserAuthenticationProvider.Lorlavia:
                LorlaviaAuthentication();
                break;
            case Core.UserAuthenticationProvider.WindowsAuthentication:
                WindowsAuthentication();
                break;
            case Core.UserAuthenticationProvider.AzureAuthentication:
                PerformAzureAuthentication();
                break;
            case Core.UserAuthenticationProvider.LocalAccountAuthentication:
                PerformLocalAccountAuthentication();
                break;
            default:
                throw new NotImplementedException(Messages.NoLoginAuthenticationProviderAvailableMessage.Text);
        }
    }

    protected virtual void LorlaviaAuthentication()
    {
        VerifyInfo();
        var model = new LoginModel
        {
            User = textBoxEmail.Text,
            Password = textBoxPassword.Password,
            RememberMe = checkBoxRememberMe.IsChecked ?? false
        };

        // A null MultiTenantServer gives a null result and therefore the LoginFailed exception
        // rather than a NullReferenceException.
        var result = JaldaLinContext.MultiTenantServer?.LoginUser(model);

        if (result is null)
            throw new CPException(Messages.LoginFailed.Text);

        JaldaLinContext.Client.UserContext.UserAuthenticationProvider = "Lorlavia";

        LoginHelper.PerformPostLoginOperations(result, checkBoxRememberMe.IsChecked ?? false);

        OnLoginComplete?.Invoke(System.Windows.MessageBoxResult.OK);
    }

    private void WindowsAuthentication()
    {
        // If the server rejects Windows authentication, the login fails with an error.
        if (!Server.AuthenticateUser(Core.UserAuthenticationProvider.WindowsAuthentication))
        {
            throw new CPException(Messages.UnableToAuthenticateUserLoginFailedMessage.Text);
        }

        // The domain part of the current Windows account name is dropped before it is sent as the
        // login name. The password is then marked optional, so the model carries none.
        var usernameWithoutDomain = WindowsUserAuthentication.GetUsernameWithoutDomain(WindowsIdentity.GetCurrent().Name);

        var model = new LoginModel()
        {
            User = usernameWithoutDomain,
            RememberMe = checkBoxRememberMe.IsChecked ?? false
        };
        model.SetPasswordOptional();
        var result = Server?.LoginActiveDirectoryUser(model, Core.UserAuthenticationProvider.WindowsAuthentication);

        if (result is null)
            throw new CPException(Messages.LoginFailed.Text);

        // Unlike the Lorlavia path, which hands the result to LoginHelper, this path stores the
        // token and fills the user context itself through SetClient, then reloads user options.
        JaldaLinContext.UserAccess.AuthToken = result.AuthToken;
        JaldaLinContext.Client.UserContext.UserAuthenticationProvider = nameof(Core.UserAuthenticationProvider.WindowsAuthentication);
        SetClient(result, model);
        UserOptions.Refresh();

        OnLoginComplete?.Invoke(System.Windows.MessageBoxResult.OK);
    }

    /// <summary>
    /// Marks the user logged in with a UTC login time and copies name, email and the admin flag
    /// from the auth result, where a null IsSuperUser counts as not admin. It then sets NeedsSaving
    /// and saves the options.
    /// </summary>
    protected void SetClient(AuthModel result, LoginModel model)
    {
        JaldaLinContext.Client.UserContext.LogonStatus = LogonStatus.LoggedIn;
        JaldaLinContext.Client.UserContext.LoginTime = DateTime.UtcNow;
        JaldaLinContext.Client.UserContext.Name = result.UserName;
        JaldaLinContext.Client.UserContext.Email = result.Email;
        JaldaLinContext.Client.UserContext.IsAdminUser = result.IsSuperUser ?? false;
        JaldaLinContext.Client.UserContext.AutoLogin = model.RememberMe;
        JaldaLinContext.Client.UserContext.NeedsSaving = true;
        UserOptions.SaveOptions(true);
    }

    protected override void SetServerInfo()
    {
        if (Server is null)
            return;
        labelServerInfo.Content = Server.ServerUri;
    }

    protected override bool ServerIsNull() => Server is null;

    /// <summary>
    /// Writes the checkbox straight to AutoLogin, so the choice takes effect before any login
    /// succeeds; an indeterminate box counts as false.
    /// </summary>
    protected override void CheckBoxRememberMe_CheckedChanged(object sender, EventArgs e)
    {
        JaldaLinContext.Client.UserContext.AutoLogin = checkBoxRememberMe.IsChecked ?? false;
    }
}
