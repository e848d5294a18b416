/*
 * Hosts a shared Azure SQL authentication child control in its integrated Windows layout and binds
 * it to a DatabaseInfo. The constructor attaches the child's own handlers to its server, client ID
 * and redirect URI boxes and its token button, and gives the child GenerateToken as its token
 * callback. Assigning a non-null DbInfo runs RefreshView, which copies the settings, a shortened
 * access token and its expiry into the child's fields.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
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
///     Interaction logic for AzureSqlActiveDirectoryIntegratedConnectionControlWPF.xaml
/// </summary>
public partial class AzureSqlActiveDirectoryIntegratedConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl, IAzureSQLConnectionControl
{
    private DatabaseInfo _DbInfo;

    /// <summary>
    /// This value reaches the child only when RefreshView runs, so set it before DbInfo if the
    /// refresh should carry it.
    /// </summary>
    public AuthenticationType AuthenticationType { get; set; }

    public AzureSqlActiveDirectoryIntegratedConnectionControlWPF()
    {
        InitializeComponent();
        azureSqlAuthentication.VisibleAzureSqlActiveDirectoryIntegratedConnection();
        // The handlers are the child's own methods; this control only attaches them. No user name
        // box is wired or filled here, unlike in the MFA control.
        azureSqlAuthentication.textBoxClientID.TextChanged += azureSqlAuthentication.TextBoxClientID_TextChanged;
        azureSqlAuthentication.textBoxServer.TextChanged += azureSqlAuthentication.TextBoxServer_TextChanged;
        azureSqlAuthentication.textBoxRedirectURI.TextChanged += azureSqlAuthentication.TextBoxRedirectURI_TextChanged;
        azureSqlAuthentication.buttonRequestToken.Click += azureSqlAuthentication.buttonRequestToken_Click;
        // Gives the child GenerateToken as its token callback; the lambda only forwards its three
        // arguments.
        azureSqlAuthentication.GenerateTokenHandler = async (DatabaseInfo dbInfo, IPublicClientApplication app, string[] scopes) =>
        {
            return await GenerateToken(dbInfo, app, scopes);
        };
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        azureSqlAuthentication.labelServerName.Content = Localizable.Controls.BaseConnectionControl_label1_Text;
        azureSqlAuthentication.labelClientID.Content = Localizable.Controls.AzureSqlServerConnectionControl_Client_Id_Text;
        azureSqlAuthentication.labelRedirectURI.Content = Localizable.Controls.AzureSqlServerConnectionControl_Redirect_Uri_Text;
        azureSqlAuthentication.buttonRequestToken.Content = Localizable.Controls.AzureSqlServerConnectionControl_Request_Token_Text;
        azureSqlAuthentication.labelAccessToken.Content = Localizable.Controls.AzureSqlServerConnectionControl_Access_Token_Text;
        azureSqlAuthentication.labelExpiresOn.Content = Localizable.Controls.AzureSqlServerConnectionControl_Expires_On_Text;
        azureSqlAuthentication.labelNote.Content = Localizable.Controls.AzureSqlServerConnectionControl_Note_Text;
    }

    protected override void RefreshView()
    {
        // The flag is set before the writes below and cleared after them. Each Text assignment
        // fires the TextChanged handlers wired in the constructor, and those handlers can read the
        // flag to tell these writes from user edits.
        azureSqlAuthentication.ChangingProgrammatically = true;
        azureSqlAuthentication.DbInfo = DbInfo;
        azureSqlAuthentication.AuthenticationType = AuthenticationType;
        azureSqlAuthentication.textBoxClientID.Text = DbInfo?.ClientId;
        azureSqlAuthentication.textBoxServer.Text = DbInfo?.Server;
        azureSqlAuthentication.textBoxRedirectURI.Text = DbInfo?.RedirectUri;
        // The token is shown through the child's MinimizeTokenDisplay rather than in full.
        azureSqlAuthentication.labelDisplayAccessToken.Content = azureSqlAuthentication.MinimizeTokenDisplay(DbInfo?.AccessToken);
        azureSqlAuthentication.labelDisplayExpiresOn.Content = DbInfo?.ExpiresOn;
        azureSqlAuthentication.ChangingProgrammatically = false;
    }

    /// <summary>
    /// Uses MSAL integrated Windows authentication, so the token is requested for the signed-in
    /// Windows account with the given scopes.
    /// </summary>
    protected async Task<AuthenticationResult> GenerateToken(DatabaseInfo dbInfo, IPublicClientApplication app, string[] scopes)
    {
        return await app?.AcquireTokenByIntegratedWindowsAuth(scopes).ExecuteAsync();
    }

    /// <summary>
    /// Setting null stores the null but skips RefreshView, so the child keeps showing the previous
    /// values.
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
