/*
 * Edits the connection settings for Azure SQL Active Directory password sign-in by hosting an
 * embedded authentication sub-control and forwarding to it. The constructor wires the
 * sub-control's input events to handlers that copy user edits into the shared DatabaseInfo. It
 * also installs GenerateToken as the sub-control's token callback. Assigning DbInfo hands the
 * object and the authentication type to the sub-control and fills its fields, under a flag that
 * keeps those fills from being written back. A token request from the sub-control calls back here,
 * tries username/password sign-in through MSAL, and falls back to an interactive flow when MSAL
 * requires user interaction.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Microsoft.Identity.Client;
using System;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for AzureSqlActiveDirectoryPasswordConnectionControlWPF.xaml
/// </summary>
public partial class AzureSqlActiveDirectoryPasswordConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl, IAzureSQLConnectionControl
{
    private DatabaseInfo _DbInfo;

    public AuthenticationType AuthenticationType { get; set; }

    public AzureSqlActiveDirectoryPasswordConnectionControlWPF()
    {
        InitializeComponent();

        // Each handler returns early while ChangingProgrammatically is set; otherwise it writes
        // the edited value into the sub-control's DbInfo, so these subscriptions carry user input
        // into the connection settings.
        azureSqlAuthentication.textBoxClientID.TextChanged += azureSqlAuthentication.TextBoxClientID_TextChanged;
        azureSqlAuthentication.textBoxUser.TextChanged += azureSqlAuthentication.TextBoxUser_TextChanged;
        azureSqlAuthentication.textBoxPwd.PasswordChanged += azureSqlAuthentication.TextBoxPwd_TextChanged;
        azureSqlAuthentication.textBoxServer.TextChanged += azureSqlAuthentication.TextBoxServer_TextChanged;
        azureSqlAuthentication.textBoxRedirectURI.TextChanged += azureSqlAuthentication.TextBoxRedirectURI_TextChanged;
        azureSqlAuthentication.buttonRequestToken.Click += azureSqlAuthentication.buttonRequestToken_Click;

        // The lambda ignores its dbInfo argument and passes this control's DbInfo instead;
        // RefreshView assigns that same object to the sub-control, so both normally refer to one
        // instance.
        azureSqlAuthentication.GenerateTokenHandler = async (dbInfo, app, scopes) => await GenerateToken(DbInfo, app, scopes);
    }


    /// <summary>
    /// Localize strings according to the selected language culture.
    /// </summary>
    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        azureSqlAuthentication.labelServerName.Content = Localizable.Controls.BaseConnectionControl_label1_Text;
        azureSqlAuthentication.labelUserId.Content = Localizable.Controls.BaseConnectionControl_label2_Text;
        azureSqlAuthentication.labelPassword.Content = Localizable.Controls.BaseConnectionControl_label3_Text;
        azureSqlAuthentication.labelClientID.Content = Localizable.Controls.AzureSqlServerConnectionControl_Client_Id_Text;
        azureSqlAuthentication.labelRedirectURI.Content = Localizable.Controls.AzureSqlServerConnectionControl_Redirect_Uri_Text;
        azureSqlAuthentication.buttonRequestToken.Content = Localizable.Controls.AzureSqlServerConnectionControl_Request_Token_Text;
        azureSqlAuthentication.labelAccessToken.Content = Localizable.Controls.AzureSqlServerConnectionControl_Access_Token_Text;
        azureSqlAuthentication.labelExpiresOn.Content = Localizable.Controls.AzureSqlServerConnectionControl_Expires_On_Text;
        azureSqlAuthentication.labelNote.Content = Localizable.Controls.AzureSqlServerConnectionControl_Note_Text;
    }

    protected override void RefreshView()
    {
        // Set before the fields are filled so the change handlers skip these assignments instead
        // of copying them back into DbInfo.
        azureSqlAuthentication.ChangingProgrammatically = true;

        // Assigning the sub-control's DbInfo runs its RefreshView, which is empty there, so only
        // this method fills the fields.
        azureSqlAuthentication.DbInfo = DbInfo;
        azureSqlAuthentication.AuthenticationType = AuthenticationType;

        azureSqlAuthentication.textBoxUser.Text = azureSqlAuthentication.DbInfo?.User;
        azureSqlAuthentication.textBoxPwd.Password = azureSqlAuthentication.DbInfo?.Password;
        azureSqlAuthentication.textBoxClientID.Text = azureSqlAuthentication.DbInfo?.ClientId;
        azureSqlAuthentication.textBoxServer.Text = azureSqlAuthentication.DbInfo?.Server;
        azureSqlAuthentication.textBoxRedirectURI.Text = azureSqlAuthentication.DbInfo?.RedirectUri; 
        // Longer tokens show only their first and last five characters, e.g. a 40-character token
        // becomes its first five, sixteen asterisks, then its last five.
        azureSqlAuthentication.labelDisplayAccessToken.Content = azureSqlAuthentication.MinimizeTokenDisplay(azureSqlAuthentication.DbInfo?.AccessToken);
        azureSqlAuthentication.labelDisplayExpiresOn.Content = azureSqlAuthentication.DbInfo?.ExpiresOn;

        azureSqlAuthentication.ChangingProgrammatically = false;
    }


    protected async Task<AuthenticationResult> GenerateToken(DatabaseInfo dbInfo, IPublicClientApplication app, string[] scopes)
    {
        AuthenticationResult token = null;
        var cancellationTokenSource = new CancellationTokenSource();
        // CommandTimeOut is in seconds and CancelAfter takes milliseconds, so a value of 30
        // cancels after 30000 ms, and zero sets no limit. This token is passed only to the
        // interactive fallback.
        if (dbInfo.CommandTimeOut != 0)
            cancellationTokenSource.CancelAfter(dbInfo.CommandTimeOut * 1000);
        try
        {
            // AcquireTokenByUsernamePassword takes a SecureString, so the password is copied into
            // one character by character; a null password leaves it empty.
            SecureString ss = new SecureString();
            if (dbInfo?.Password != null)
            {
                foreach (var c in dbInfo.Password)
                {
                    ss.AppendChar(c);
                }
            }

            token = await app?.AcquireTokenByUsernamePassword(scopes, dbInfo?.User, ss).ExecuteAsync();
        }
        catch (MsalUiRequiredException ex)
        {
            // When MSAL requires interaction, this retries interactively with the user as login
            // hint and the claims from the exception, without forcing a prompt; only this call
            // observes the timeout.
            token = await app?.AcquireTokenInteractive(scopes)
                              .WithPrompt(Prompt.NoPrompt)
                              .WithLoginHint(dbInfo?.User)
                              .WithClaims(ex.Claims)
                              .ExecuteAsync(cancellationTokenSource.Token);
        }
        catch (MsalClientException msalEx) when (msalEx.ErrorCode == "unknown_user_type" || msalEx.ErrorCode == "unknown_user")
        {
            // Unknown-user errors are shown and swallowed, so null is returned; other exceptions
            // reach the click handler, which displays them.
            InfoBoxWPF.ShowError($"{Localizable.Messages.AzureSqlServer_Wrong_Username_Password}{msalEx.Message}");
        }

        return token;
    }

    public DatabaseInfo DbInfo
    {
        get => _DbInfo;
        set
        {
            _DbInfo = value;
            // A null value is stored but the view is not refreshed, so the fields keep showing the
            // previous values.
            if (value != null)
            {
                RefreshView();
            }
        }
    }

    public IProvidesFileContext FileContextProvider { get; set; }

    public DataProviderType ProviderType { get; set; }

    public bool ShowAdditionalInfo { get; set; }

    public bool AskForDatabaseName { get; set; }

    public bool ShowSchema { get; set; }

    public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
    public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

    public event AuthListChanged OnAuthListChanged
    {
        // Subscriptions go straight to the sub-control, which raises the event after a successful
        // token request.
        add => azureSqlAuthentication.OnAuthListChanged += value;
        remove => azureSqlAuthentication.OnAuthListChanged -= value;
    }
}
