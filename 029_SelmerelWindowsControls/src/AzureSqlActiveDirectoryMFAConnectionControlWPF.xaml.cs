/*
 * Hosts the shared Azure SQL authentication child control in its MFA layout and binds it to a
 * DatabaseInfo. The constructor attaches the child's own handlers to its user, client ID, server
 * and redirect URI boxes and its token button, and gives the child GenerateToken as its token
 * callback. GenerateToken requires a user name, then signs in interactively through the system
 * browser with that name as login hint, optionally limited by CommandTimeOut. Assigning a non-null
 * DbInfo runs RefreshView, which copies the settings into the child.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Microsoft.Identity.Client;

namespace Selmerel.WindowsControls;

/// <summary>
///     Interaction logic for AzureSqlActiveDirectoryMFAConnectionControlWPF.xaml
/// </summary>
public partial class AzureSqlActiveDirectoryMFAConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl, IAzureSQLConnectionControl
{
    private DatabaseInfo _DbInfo;

    /// <summary>
    /// This value reaches the child only when RefreshView runs, so set it before DbInfo.
    /// </summary>
    public AuthenticationType AuthenticationType { get; set; }

    public AzureSqlActiveDirectoryMFAConnectionControlWPF()
    {
        InitializeComponent();
        azureSqlAuthentication.VisibleAzureSqlActiveDirectoryMFAConnection();
        azureSqlAuthentication.textBoxClientID.TextChanged += azureSqlAuthentication.TextBoxClientID_TextChanged;
        // Unlike the integrated control, this one also wires and fills the user name box, because
        // GenerateToken rejects a DbInfo that has no User.
        azureSqlAuthentication.textBoxUser.TextChanged += azureSqlAuthentication.TextBoxUser_TextChanged;
        azureSqlAuthentication.textBoxServer.TextChanged += azureSqlAuthentication.TextBoxServer_TextChanged;
        azureSqlAuthentication.textBoxRedirectURI.TextChanged += azureSqlAuthentication.TextBoxRedirectURI_TextChanged;
        azureSqlAuthentication.buttonRequestToken.Click += azureSqlAuthentication.buttonRequestToken_Click;
        azureSqlAuthentication.GenerateTokenHandler = async (DatabaseInfo dbInfo, IPublicClientApplication app, string[] scopes) =>
        {
            return await GenerateToken(dbInfo, app, scopes);
        };
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        azureSqlAuthentication.labelServerName.Content = Localizable.Controls.BaseConnectionControl_label1_Text;
        azureSqlAuthentication.labelUserId.Content = Localizable.Controls.BaseConnectionControl_label2_Text;
        azureSqlAuthentication.labelClientID.Content = Localizable.Controls.AzureSqlServerConnectionControl_Client_Id_Text;
        azureSqlAuthentication.labelRedirectURI.Content = Localizable.Controls.AzureSqlServerConnectionControl_Redirect_Uri_Text;
        azureSqlAuthentication.buttonRequestToken.Content = Localizable.Controls.AzureSqlServerConnectionControl_Request_Token_Text;
        azureSqlAuthentication.labelAccessToken.Content = Localizable.Controls.AzureSqlServerConnectionControl_Access_Token_Text;
        azureSqlAuthentication.labelExpiresOn.Content = Localizable.Controls.AzureSqlServerConnectionControl_Expires_On_Text;
        azureSqlAuthentication.labelNote.Content = Localizable.Controls.AzureSqlServerConnectionControl_Note_Text;
    }

    protected override void RefreshView()
    {
        // The flag is set before the writes below and cleared after them, so the TextChanged
        // handlers that these Text assignments fire can tell them from user edits.
        azureSqlAuthentication.ChangingProgrammatically = true;
        azureSqlAuthentication.DbInfo = DbInfo;
        azureSqlAuthentication.AuthenticationType = AuthenticationType;
        azureSqlAuthentication.textBoxUser.Text = DbInfo?.User;
        azureSqlAuthentication.textBoxClientID.Text = DbInfo?.ClientId;
        azureSqlAuthentication.textBoxServer.Text = DbInfo?.Server;
        azureSqlAuthentication.textBoxRedirectURI.Text = DbInfo?.RedirectUri;
        azureSqlAuthentication.labelDisplayAccessToken.Content = azureSqlAuthentication.MinimizeTokenDisplay(DbInfo?.AccessToken);
        azureSqlAuthentication.labelDisplayExpiresOn.Content = DbInfo?.ExpiresOn;
        azureSqlAuthentication.ChangingProgrammatically = false;
    }

    protected async Task<AuthenticationResult> GenerateToken(DatabaseInfo dbInfo, IPublicClientApplication app, string[] scopes)
    {
        // The check runs before any sign-in. A null dbInfo and an empty User both fail here with
        // the localized message, so dbInfo is known to be non-null past this point.
        if (string.IsNullOrEmpty(dbInfo?.User))
        {
            throw new DbProviderException(Localizable.Messages.AzureSqlServer_UserNameIsRequired.Text);
        }
        // The source is created even when there is no timeout, so ExecuteAsync always gets a
        // token. Nothing but CancelAfter below cancels it.
        var cancelToken = new CancellationTokenSource();
        // CommandTimeOut is taken as seconds; for example 30 becomes 30000 ms. A value of zero
        // sets no limit, and a very large value can overflow the int multiplication.
        if (dbInfo.CommandTimeOut != 0)
            cancelToken.CancelAfter(dbInfo.CommandTimeOut * 1000);
        // Opens the system browser instead of an embedded view, fills in the account from User and
        // asks for no extra prompt. If the timer set above fires first, the acquisition is
        // cancelled.
        return await app?.AcquireTokenInteractive(scopes).WithUseEmbeddedWebView(false).WithLoginHint(dbInfo?.User).WithPrompt(Prompt.NoPrompt).ExecuteAsync(cancelToken.Token);
    }

    /// <summary>
    /// A null assignment is stored without a refresh, leaving the child's previous values on
    /// screen.
    /// </summary>
    public DatabaseInfo DbInfo
    {
        get => _DbInfo;
        set
        {
            _DbInfo = value;
            if (value != null)
                RefreshView();
        }
    }

    public IProvidesFileContext FileContextProvider { get; set; }
    public DataProviderType ProviderType { get; set; }
    public bool ShowAdditionalInfo { get; set; }
    public bool AskForDatabaseName { get; set; }
    public bool ShowSchema { get; set; }

    public event Selmerel.UserInterface.ConnectionControlEventHandler? DatabaseSelected;

    public event Selmerel.UserInterface.ConnectionControlEventHandler? DatabaseModified;

    /// <summary>
    /// Subscriptions go straight to the child's event, so this control never raises it itself.
    /// </summary>
    public event AuthListChanged? OnAuthListChanged
    {
        add { azureSqlAuthentication.OnAuthListChanged += value; }
        remove { azureSqlAuthentication.OnAuthListChanged -= value; }
    }
}
