/*
 * Provides an abstract WPF login control where the user picks an authentication provider from a
 * combo box and then signs in with it. The chosen provider decides which credential rows are shown
 * and the control's height, and a HeightChanged event tells the host. On login, PerformLogin sends
 * control to a routine for that provider. Each routine reports back through OnLoginComplete with
 * OK on success or None after an error, and a cancelled sign-in leaves the control open for
 * another try. Derived classes supply the remember-me state, the server info display and the
 * connect-again flag. Input handlers are attached in the constructor, removed on Unloaded and
 * attached again on each Loaded.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Transfer.UiSupport;
using Selmerel.UserInterface.WPF;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for RestUserSimpleLoginControlWPF.xaml
/// </summary>
public abstract partial class RestUserSimpleLoginControlWPF
    : RestUserLoginControlBaseWPF, IComponentConnector
{
    /// <summary>
    /// Control heights used by ShowCredentialsRows: 450 with the email, password and remember-me
    /// rows shown, 370 with them collapsed.
    /// </summary>
    private const double FullHeight = 450;
    private const double MinimizedHeight = 370;

    /// <summary>
    /// Set from the combo box selection and read by PerformLogin to choose the sign-in routine.
    /// </summary>
    protected UserAuthenticationProvider AuthProvider { get; set; }

    /// <summary>
    /// Read once in the constructor to set the initial check state of the remember-me box.
    /// </summary>
    protected abstract bool RememberMeChecked { get; }

    /// <summary>
    /// Read once in the constructor; false hides the box but keeps its layout space, because it
    /// uses Hidden rather than Collapsed.
    /// </summary>
    protected abstract bool RememberMeVisible { get; }

    /// <summary>
    /// Attached to both Checked and Unchecked, so it runs on every change of the box.
    /// </summary>
    protected abstract void CheckBoxRememberMe_CheckedChanged(object sender, EventArgs e);

    protected abstract bool ServerIsNull();

    /// <summary>
    /// Called with false after PerformLogin returns without throwing.
    /// </summary>
    protected abstract void SetConnectAgain(bool value);

    /// <summary>
    /// Called from the Loaded handler, and never in design mode.
    /// </summary>
    protected abstract void SetServerInfo();

    /// <summary>
    /// Raised by ShowCredentialsRows after the height switches between FullHeight and
    /// MinimizedHeight, so the host can resize around the control.
    /// </summary>
    public event EventHandler HeightChanged;


    #region Constructors...

    /// <summary>
    /// The derived overrides of RememberMeVisible and RememberMeChecked supply the initial
    /// remember-me state. Handlers are attached before the combo box is filled so that selecting
    /// the first entry runs the selection handler and lays out the rows.
    /// </summary>
    public RestUserSimpleLoginControlWPF()
    {
        InitializeComponent();

        checkBoxRememberMe.Visibility = RememberMeVisible ? Visibility.Visible : Visibility.Hidden;
        checkBoxRememberMe.IsChecked = RememberMeChecked;

        AssignEventHandlers();
        PopulateComboBoxAuth();

        // In a cloud deployment, the label shows the fixed listener address and default port as
        // "uri:port".
        if (JaldaLinContext.IsCloudDeployment)
        {
            // Do not let them change server, but notify them for info - >
            labelServerInfo.Content = $"{ServerConstants.ListenerServiceUri}:{ServerConstants.ListenerServiceDefaultPortNumber}";
        }
    }
    #endregion

    /// <summary>
    /// Loaded, Unloaded and Skip are subscribed only here, once per instance. The input handlers
    /// are split out so they can be removed and added again.
    /// </summary>
    private void AssignEventHandlers()
    {
        Loaded += RestUserSimpleLoginControl_Load;
        Unloaded += OnUnloaded;
        buttonSkip.Click += buttonSkip_Click;
        AttachInputHandlers();
    }

    private void AttachInputHandlers()
    {
        buttonLogin.Click += ButtonLogin_Click;
        textBoxPassword.KeyDown += textBoxPassword_KeyDown;
        checkBoxRememberMe.Checked += CheckBoxRememberMe_CheckedChanged;
        checkBoxRememberMe.Unchecked += CheckBoxRememberMe_CheckedChanged;
        comboBoxAuthentication.SelectionChanged += ComboBoxAuthentication_SelectedIndexChanged;
        forgotPassLinkLabel.Click += ForgotPassLinkLabel_Click;
    }

    /// <summary>
    /// Skip, Loaded and Unloaded handlers are left attached, so they still fire if the control is
    /// loaded again; the others are re-added by the Loaded handler.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        buttonLogin.Click -= ButtonLogin_Click;
        checkBoxRememberMe.Checked -= CheckBoxRememberMe_CheckedChanged;
        checkBoxRememberMe.Unchecked -= CheckBoxRememberMe_CheckedChanged;
        comboBoxAuthentication.SelectionChanged -= ComboBoxAuthentication_SelectedIndexChanged;
        forgotPassLinkLabel.Click -= ForgotPassLinkLabel_Click;

        textBoxPassword.KeyDown -= textBoxPassword_KeyDown;
    }

    /// <summary>
    /// Raises HeightChanged with empty args; the null-conditional call does nothing when no handler
    /// is subscribed.
    /// </summary>
    protected virtual void OnHeightChange()
    {
        HeightChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The getter reads IsVisible, which also depends on the control and its parents being
    /// displayed. Right after setting true, it can still return false until the control is shown.
    /// </summary>
    public bool AllowSkip
    {
        get => buttonSkip.IsVisible;
        set => buttonSkip.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
    }

    #region Event Handling...

    /// <summary>
    /// Removing first keeps each handler subscribed once. Without it, the first Loaded would add a
    /// second copy of the handlers attached by the constructor, and one click would start two
    /// logins. Removing a handler that is not subscribed does nothing.
    /// </summary>
    private void ReattachInputHandlers()
    {
        OnUnloaded(this, null);
        AttachInputHandlers();
    }

    /// <summary>
    /// Handlers are attached again before the design-mode check, so the control responds to input
    /// in both modes.
    /// </summary>
    void RestUserSimpleLoginControl_Load(object sender, EventArgs e)
    {
        ReattachInputHandlers();

        if (DesignMode)
        {
            return;
        }

        SetServerInfo();

        Focusable = true;
        Focus();
    }

    /// <summary>
    /// Populates the authentication provider list.
    /// </summary>
    private void PopulateComboBoxAuth()
    {
        // An Azure tenant gets only the Azure and local-account entries, with Azure first as the
        // default.
        if (JaldaLinContext.UseAzureAuthForTenant)
        {
            comboBoxAuthentication.ItemsSource = new[]
            {
                UserAuthenticationProvider.AzureAuthentication.GetDescription(),
                UserAuthenticationProvider.LocalAccountAuthentication.GetDescription()
            };
        }
        else
        {
            var authProviders = new List<string>()
            {
                UserAuthenticationProvider.Lorlavia.GetDescription()
            };

            // The Windows entry is offered only on Windows, between Lorlavia and Azure.
            if (JaldaLinContext.IsWindows)
            {
                authProviders.Add(UserAuthenticationProvider.WindowsAuthentication.GetDescription());
            }

            authProviders.Add(UserAuthenticationProvider.AzureAuthentication.GetDescription());

            comboBoxAuthentication.ItemsSource = authProviders;
        }


        comboBoxAuthentication.SelectedIndex = 0;
    }

    /// <summary>
    /// Handles the SelectedIndexChanged event of the comboBoxAuthentication control.
    /// It handles the situation when the user authentication method changed from asterauserauthentication to active directory.
    /// In that case, username and password are jumped to domain username and password.
    /// Otherwise, controlls are disabled for input.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void ComboBoxAuthentication_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The item's description text is mapped back to an enum value. Any failure, including no
        // selected item, shows an error and leaves AuthProvider as it was.
        try
        {
            var selectedItemDescription = comboBoxAuthentication.SelectedItem.ToString();
            var authenticationProvider = (UserAuthenticationProvider)UserAuthenticationProvider.AzureAuthentication
                .GetValueForDescription(selectedItemDescription);

            AuthProvider = authenticationProvider;
        }
        catch
        {
            InfoBoxWPF.ShowError("Invalid authentication provider selected.");
            return;
        }

        // Only Lorlavia enables typed credentials. ToggleControls(false) runs before the Windows
        // branch, so the email box is cleared first and then filled with the current Windows
        // identity.
        if (AuthProvider == UserAuthenticationProvider.Lorlavia)
        {
            ToggleControls(true);
            ShowCredentialsRows(true);
        }
        else
        {
            ToggleControls(false);

            // Azure and local-account sign-ins take no typed input, so the rows collapse and the
            // login button is centered. Windows keeps the rows visible but disabled, with the
            // button on the right.
            if (AuthProvider is UserAuthenticationProvider.AzureAuthentication or UserAuthenticationProvider.LocalAccountAuthentication)
            {
                ShowCredentialsRows(false);
                buttonLogin.HorizontalAlignment = HorizontalAlignment.Center;
            }
            else
            {
                ShowCredentialsRows(true);
                buttonLogin.HorizontalAlignment = HorizontalAlignment.Right;
            }

            if (AuthProvider == UserAuthenticationProvider.WindowsAuthentication)
            {
                textBoxEmail.Text = WindowsIdentity.GetCurrent().Name;
            }
        }
    }

    /// <summary>
    /// Shows or collapses the email, password, and remember me credential input rows
    /// and adjusts the overall control height accordingly.
    /// </summary>
    private void ShowCredentialsRows(bool show)
    {
        emailRow.Height = show ? GridLength.Auto : new GridLength(0);
        passwordRow.Height = show ? GridLength.Auto : new GridLength(0);
        rememberMeRow.Height = show ? GridLength.Auto : new GridLength(0);

        Height = show ? FullHeight : MinimizedHeight;

        InvalidateMeasure();
        UpdateLayout();
        OnHeightChange();
    }

    /// <summary>
    /// Enable or Disable User Controls.
    /// </summary>
    private void ToggleControls(bool decision)
    {
        textBoxEmail.IsEnabled = decision;
        textBoxPassword.IsEnabled = decision;
        forgotPassLinkLabel.IsEnabled = decision;

        textBoxEmail.Clear();
        textBoxPassword.Clear();
    }

    /// <summary>
    /// Focuses the first field.
    /// </summary>
    public override void FocusFirstField()
    {
        textBoxEmail.Focus();
    }

    #region Locating Methods...

    /// <summary>
    /// The provider routines catch their own exceptions. This catch handles failures raised before
    /// they start, such as the unsupported-provider case in PerformLogin. The async routines return
    /// at their first await, so SetConnectAgain runs before their sign-in finishes.
    /// </summary>
    private void ButtonLogin_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            PerformLogin();
            SetConnectAgain(false);
        }
        catch (Exception ex)
        {
            HandleLoginException(ex);
        }
        finally
        {
            // Clears any wait cursor on every path.
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// Runs two dialogs in turn. The email verification dialog is prefilled with the typed email,
    /// and only if it returns true is the reset dialog opened with the email and token from that
    /// verification.
    /// </summary>
    private void ForgotPassLinkLabel_Click(object sender, RoutedEventArgs e)
    {
        var form = new FormRestUserTokenVerificationResetPasswordWPF { Owner = Window.GetWindow(this) };
        form.SetRestUserEmailOtpVerificationControl(new RestUserEmailOtpVerificationControlModelWPF
            { Email = textBoxEmail.Text, });
        form.ShowDialog();

        if (form.DialogResult != true)
        {
            return;
        }

        var model = form.UserTokenVerificationModel;

        new FormRestUserPasswordResetWPF
            { Email = model.Email, Token = model.Token, }.ShowDialog();
    }

    #endregion Locating Methods...

    #endregion Event Handling...

    #region Authentication Methods...

    /// <summary>
    /// Any provider value outside the four handled ones throws, and ButtonLogin_Click catches it
    /// and shows the message.
    /// </summary>
    protected virtual void PerformLogin()
    {
        switch (AuthProvider)
        {
            case UserAuthenticationProvider.Lorlavia:
                PerformLorlaviaAuthentication();
                break;

            case UserAuthenticationProvider.WindowsAuthentication:
                PerformWindowsAuthentication();
                break;

            case UserAuthenticationProvider.AzureAuthentication:
                PerformAzureAuthentication();
                break;

            case UserAuthenticationProvider.LocalAccountAuthentication:
                PerformLocalAccountAuthentication();
                break;

            default:
                throw new NotImplementedException(Localizable.Messages.NoLoginAuthenticationProviderAvailableMessage.Text);
        }
    }

    #region Azure
    /// <summary>
    /// Performs the user authentication.
    /// </summary>
    protected void PerformAzureAuthentication()
    {
        if (JaldaLinContext.Client.LicenseManager.AllowClientPreview || PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager))
        {
            PerformAzureAuthenticationForInProc();
        }
        else if (JaldaLinContext.IsCloudDeployment)
        {
            PerformAzureAuthenticationForCloudUser();
        }
        else
        {
            PerformAzureAuthenticationForOnPremUser();
        }
    }

    /// <summary>
    /// Performs the user authentication.
    /// </summary>
    protected async void PerformLocalAccountAuthentication()
    {
        try
        {
            var azureAuthentication = await AzureAuthenticator.PerformUserAuthentication(OAuth2Authenticators.AzureB2C);

            JaldaLinContext.Client.UserContext.IsB2CLocalAccount = true;

            if (JaldaLinContext.Client.LicenseManager.AllowClientPreview || PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager))
            {
                JaldaLinContext.Client.UserContext.B2CPolicyName = "B2C_1_signup_signin_local_account";

                await JaldaLinContext.MultiTenantServer?.AuthenticateUserForPortalAsync(azureAuthentication.AccessToken, global::Platform.Lorlavia);
            }
            else
            {
                JaldaLinContext.Client.UserContext.B2CPolicyName = "B2C_1_signin_local_account";
            }

            LoginHelper.PerformPostLoginOperations(azureAuthentication);

            OnLoginComplete?.Invoke(MessageBoxResult.OK);
        }
        catch (OperationCanceledException)
        {
            // A cancelled sign-in only resets the cursor; OnLoginComplete is not raised, so the
            // control stays open for another attempt.
            Mouse.OverrideCursor = null;
        }
        catch (ServerException ex)
        {
            // A server failure clears the stored web authentication before the error is reported.
            JaldaLinContext.UserContext.WebAuthentication = null;
            HandleLoginException(ex);
        }
        catch (Exception ex)
        {
            HandleLoginException(ex);
        }
    }

    /// <summary>
    /// Only an explicit false from the server aborts; a null result, when Server is null,
    /// continues. The user name is taken from the web authentication token and resolved through an
    /// Active Directory login. OnLoginComplete is raised inside HandleSuccessfulLogin, before the
    /// post-login operations run.
    /// </summary>
    protected async void PerformAzureAuthenticationForOnPremUser()
    {
        try
        {
            var authenticated = Server?.AuthenticateUser(UserAuthenticationProvider.AzureAuthentication);

            if (authenticated == false)
                throw new CPException(Localizable.Messages.UnableToAuthenticateUserLoginFailedMessage.Text);

            var webAuthentication = await GetWebAuthentication();

            var user = webAuthentication.UserName?.Value;

            if (string.IsNullOrWhiteSpace(user))
                throw new CPException(Localizable.Messages.LoginFailedNoUserExist.Text);

            var authModel = GetAuthModelActiveDirectoryResult(user, out var model);

            if (authModel == null)
                throw new CPException(Localizable.Messages.LoginFailed.Text);

            JaldaLinContext.Client.UserContext.UserAuthenticationProvider = nameof(UserAuthenticationProvider.AzureAuthentication);

            HandleSuccessfulLogin(authModel, model);
            LoginHelper.PerformPostLoginOperations(authModel, true);
        }
        catch (OperationCanceledException)
        {
            Mouse.OverrideCursor = null;
        }
        catch (ServerException ex)
        {
            JaldaLinContext.UserContext.WebAuthentication = null;
            HandleLoginException(ex);
        }
        catch (Exception ex)
        {
            HandleLoginException(ex);
        }
    }

    /// <summary>
    /// Uses the Azure authenticator and clears the B2C flags, since this is not a local account.
    /// </summary>
    protected async void PerformAzureAuthenticationForCloudUser()
    {
        try
        {
            var azureAuthentication = await AzureAuthenticator.PerformUserAuthentication(OAuth2Authenticators.Azure);

            JaldaLinContext.Client.UserContext.IsB2CLocalAccount = false;
            JaldaLinContext.Client.UserContext.B2CPolicyName = null;

            LoginHelper.PerformPostLoginOperations(azureAuthentication);

            OnLoginComplete?.Invoke(MessageBoxResult.OK);
        }
        catch (OperationCanceledException)
        {
            Mouse.OverrideCursor = null;
        }
        catch (Exception ex)
        {
            // Any failure clears both the web authentication and the access token, so no partial
            // sign-in state is kept.
            JaldaLinContext.UserContext.WebAuthentication = null;
            JaldaLinContext.UserAccess.AuthToken = "";

            HandleLoginException(ex);
        }
    }

    /// <summary>
    /// Like the cloud flow, but the token is sent to the multi-tenant server for portal sign-in
    /// before the post-login steps.
    /// </summary>
    protected async void PerformAzureAuthenticationForInProc()
    {
        try
        {
            var azureAuthentication = await AzureAuthenticator.PerformUserAuthentication(OAuth2Authenticators.Azure);

            JaldaLinContext.Client.UserContext.IsB2CLocalAccount = false;
            JaldaLinContext.Client.UserContext.B2CPolicyName = null;

            await JaldaLinContext.MultiTenantServer?.AuthenticateUserForPortalAsync(azureAuthentication.AccessToken, global::Platform.Lorlavia);

            //We needed to perform server auth in OAuth flow to create Admin in the system, hence moved this step before LoginHelper
            LoginHelper.PerformPostLoginOperations(azureAuthentication);

            OnLoginComplete?.Invoke(MessageBoxResult.OK);
        }
        catch (OperationCanceledException)
        {
            Mouse.OverrideCursor = null;
        }
        catch (Exception ex)
        {
            JaldaLinContext.UserContext.WebAuthentication = null;
            JaldaLinContext.UserAccess.AuthToken = "";

            HandleLoginException(ex);
        }
    }

    /// <summary>
    /// Handles the login exception.
    /// </summary>
    /// <param name="ex">The ex.</param>
    private void HandleLoginException(Exception ex)
    {
        Mouse.OverrideCursor = null;
        DisplayExceptionOnUiThread(ex);
        OnLoginComplete?.Invoke(MessageBoxResult.None);
    }

    /// <summary>
    /// The authenticator info from the cluster settings is normalized by the factory. A stored
    /// token is refreshed only when one exists and auto-login is on; otherwise the interactive
    /// authorization page is shown.
    /// </summary>
    private async Task<WebAuthentication> GetWebAuthentication()
    {
        var authenticatorInfo = Server?.ClusterSettings?.OAuth2Authentication?.OAuth2AuthenticatorInfo;
        authenticatorInfo = OAuth2AuthenticatorInfoFactory.GetOAuth2AuthenticatorInfoType(authenticatorInfo);

        var webAuthentication = JaldaLinContext.Client.UserContext.WebAuthentication;

        if (ShouldDisplayLoginAuthorizationPage(webAuthentication))
        {
            return await OAuth2Authorization.GetUsersOAuth2Authorization(OAuth2AuthenticatorProtocol.AzureAD, authenticatorInfo, true);
        }

        return await RefreshOAuth2AccessTokenWithFallback(authenticatorInfo, webAuthentication);
    }

    /// <summary>
    /// Example: token "abc" with AutoLogin true returns false, so the token is refreshed. With
    /// AutoLogin false, or a blank or missing token, it returns true.
    /// </summary>
    private bool ShouldDisplayLoginAuthorizationPage(WebAuthentication webAuthentication)
    {
        return string.IsNullOrWhiteSpace(webAuthentication?.AccessToken) || 
               !JaldaLinContext.Client.UserContext.AutoLogin;
    }

    /// <summary>
    /// If the refresh throws, the error is shown and the user is sent to interactive authorization.
    /// That call omits the third argument that GetWebAuthentication passes as true.
    /// </summary>
    private async Task<WebAuthentication> RefreshOAuth2AccessTokenWithFallback(
        OAuth2AutheticatorInfoBase authenticatorInfo, WebAuthentication webAuthentication)
    {
        try
        {
            return await Server.ClusterSettings.OAuth2Authentication.RefreshAccessToken
                 (OAuth2AuthenticatorProtocol.AzureAD, authenticatorInfo, webAuthentication);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
            return await OAuth2Authorization.GetUsersOAuth2Authorization(OAuth2AuthenticatorProtocol.AzureAD, authenticatorInfo);
        }
    }

    /// <summary>
    /// Displays the exception on UI thread.
    /// </summary>
    /// <param name="ex">The ex.</param>
    private void DisplayExceptionOnUiThread(Exception ex)
    {
        // The async login routines can report from any thread, so the error box is queued to the
        // dispatcher when not already on it.
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                InfoBoxWPF.ShowErrorWithoutNotification(ex);
            }));
        }
        else
        {
            InfoBoxWPF.ShowErrorWithoutNotification(ex);
        }
    }

    /// <summary>
    /// Handles the successful login.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="model">The model.</param>
    private void HandleSuccessfulLogin(AuthModel result, LoginModel model)
    {
        LoginHelper.SetUserContext(result, model);
        UserOptions.Refresh();
        OnLoginComplete?.Invoke(MessageBoxResult.OK);
    }

    /// <summary>
    /// Handles the active directory login.
    /// </summary>
    /// <param name="user">The user.</param>
    /// <param name="model">The model.</param>
    /// <returns>The auth model if login successful; <c>null</c> otherwise.</returns>
    private AuthModel GetAuthModelActiveDirectoryResult(string user, out LoginModel model)
    {
        model = GetLoginModel(user);
        return Server?.LoginActiveDirectoryUser(model, UserAuthenticationProvider.AzureAuthentication);
    }

    /// <summary>
    /// Gets the login model.
    /// </summary>
    /// <param name="user">The user.</param>
    /// <returns>A LoginModel</returns>
    private LoginModel GetLoginModel(string user)
    {
        var model = new LoginModel
        {
            // Set User
            User = user,
            RememberMe = checkBoxRememberMe.IsChecked ?? false
        };
        model.SetPasswordOptional();
        return model;
    }

    #endregion Azure

    /// <summary>
    /// Performs the windows user authentication.
    /// </summary>
    private void PerformWindowsAuthentication()
    {
        try
        {
            // When the server rejects Windows authentication, the login fails with an error.
            if (Server.AuthenticateUser(UserAuthenticationProvider.WindowsAuthentication))
            {
                var username = WindowsUserAuthentication.GetUsernameWithoutDomain(WindowsIdentity.GetCurrent().Name);
                var authModel = GetAuthModelActiveDirectoryResult(username, out var model);

                if (authModel == null)
                    throw new CPException(Localizable.Messages.LoginFailed.Text);

                JaldaLinContext.Client.UserContext.UserAuthenticationProvider = nameof(UserAuthenticationProvider.WindowsAuthentication);
                HandleSuccessfulLogin(authModel, model);
            }
            else
            {
                throw new CPException(Localizable.Messages.UnableToAuthenticateUserLoginFailedMessage.Text);
            }
        }
        catch (Exception exception)
        {
            HandleLoginException(exception);
        }

    }

    /// <summary>
    /// Performs the authentication using Lorlavia Account.
    /// </summary>
    private void PerformLorlaviaAuthentication()
    {
        // Blank input fails in VerifyInfo before any server call, and the catch reports it like
        // any other failure. A null multi-tenant server also gives a null result, which is
        // reported as LoginFailed.
        try
        {
            VerifyInfo();

            var model = new LoginModel
            {
                User = textBoxEmail.Text,
                Password = textBoxPassword.Password,
                RememberMe = checkBoxRememberMe.IsChecked ?? false
            };

            var authModel = JaldaLinContext.MultiTenantServer?.LoginUser(model);

            if (authModel == null)
                throw new CPException(Localizable.Messages.LoginFailed.Text);

            // The portal provider is recorded under the fixed name "Lorlavia" rather than the
            // enum name used for the other providers.
            JaldaLinContext.Client.UserContext.UserAuthenticationProvider = "Lorlavia";
            LoginHelper.PerformPostLoginOperations(authModel, true);

            OnLoginComplete?.Invoke(MessageBoxResult.OK);
        }
        catch (Exception exception)
        {
            HandleLoginException(exception);
        }
    }

    /// <summary>
    /// Verifies required user info is present in the user input field.
    /// </summary>
    public void VerifyInfo()
    {
        if (string.IsNullOrWhiteSpace(textBoxEmail.Text) || string.IsNullOrWhiteSpace(textBoxPassword.Password))
            throw new CPException(Localizable.Messages.LoginInfoIncomplete.Text);
    }
    #endregion Authentication Methods...

    #region Misc. Events...
    /// <summary>
    /// Cancel tells the host the user skipped login, as opposed to OK for success or None for
    /// failure.
    /// </summary>
    private void buttonSkip_Click(object sender, EventArgs e)
    {
        // double click here caused a lot of multi-threading problems with SDK and resulted in connection refused errors.
        // use single event click to avoid it. 
        OnLoginComplete(MessageBoxResult.Cancel);
    }

    /// <summary>
    /// Enter in the password box runs the same path as clicking Login, with null sender and args,
    /// which that handler does not use.
    /// </summary>
    private void textBoxPassword_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            ButtonLogin_Click(null, null);
        }
    }
    #endregion Misc. Events...

}
