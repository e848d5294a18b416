/*
 * Lets a user set up Azure OAuth2 sign-in by editing client ID, redirect URL and account type,
 * then requesting or refreshing an MSAL token and showing a masked token with its expiry. Edits
 * from the text boxes and combo box write straight into AzureAuthentication's authenticator info
 * and raise OAuth2AuthenticatorInfoBaseChanged. _isFieldModified decides whether the next token
 * request runs a full authorization or tries a refresh. _isTokenExceptionOccured blanks the token
 * labels after a failure. Token work runs in async void handlers, so each catches its own errors
 * and shows them with InfoBoxWPF.
 */
namespace Selmerel.Core;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for AzureAuthenticationSetupControlWpf.xaml
/// </summary>
public partial class AzureAuthenticationSetupControlWpf : IAuthControlAdditionHandler
{
    public event EventHandler<EventArgs>? OAuth2AuthenticatorInfoBaseChanged;

    /// <summary>
    /// Placed between the first and last five characters of a token so the label never shows it
    /// whole.
    /// </summary>
    private const string AccessTokenAsterisk = "****************";
    private OAuth2Authentication? _azureAuthentication;
    /// <summary>
    /// Set while RefreshView writes into the controls, so the change handlers ignore those writes
    /// and do not mark the fields as edited.
    /// </summary>
    private bool _modifiedByRefresh;
    /// <summary>
    /// When set, the next token request skips the stored refresh token and runs a fresh
    /// authorization, because the client settings it was issued for have changed.
    /// </summary>
    private bool _isFieldModified;
    /// <summary>
    /// While set, SetLabelText clears both labels and ResetAuthenticationOnTokenException is
    /// allowed to replace the stored authentication.
    /// </summary>
    private bool _isTokenExceptionOccured;

    public OAuth2Authentication? AzureAuthentication
    {
        get => _azureAuthentication;
        set
        {
            // Every assignment redraws the controls from the new value, including the null case,
            // which empties them.
            _azureAuthentication = value;
            RefreshView();
        }
    }

    private readonly OAuthEventController _oAuthEventController = OAuthEventController.GetCurrentInstance();

    public AzureAuthenticationSetupControlWpf(OAuth2AutheticatorInfoBase authInfo)
    {
        InitializeComponent();
        InitializeOAuth2AuthenticatorInfo(authInfo);
        AssignEvents();
        FillAccountTypeEnum();
    }

    /// <summary>
    /// Applies authInfo only when an authentication object already exists; otherwise nothing
    /// changes.
    /// </summary>
    private void InitializeOAuth2AuthenticatorInfo(OAuth2AutheticatorInfoBase authInfo)
    {
        if (AzureAuthentication == null)
        {
            return;
        }
        AzureAuthentication.OAuth2AuthenticatorInfo = authInfo;
    }

    private void AssignEvents()
    {
        TextBoxClientId.TextChanged += textBoxClientId_TextChanged;
        TextBoxRedirectUrl.TextChanged += textBoxRedirectUrl_TextChanged;
        ComboBoxTenant.SelectionChanged += comboBoxTenant_SelectedIndexChanged;
        RequestTokenButton.Click += RequestTokenButton_Click;

        _oAuthEventController.OnAuthModeChanged += OAuthEventControllerOnOnAuthEventModeChanged;
    }

    public void ResetAuthenticationOnTokenException()
    {
        // Acts only after a token failure; it then swaps in an empty WebAuthentication and clears
        // the flag so the next reset is a no-op.
        if (AzureAuthentication == null || !_isTokenExceptionOccured)
        {
            return;
        }
        
        try
        {
            _isTokenExceptionOccured = false;
            AzureAuthentication.Authentication = new WebAuthentication();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }

    private void FillAccountTypeEnum()
    {
        ControlUtils.FillComboWithType(ComboBoxTenant, typeof(AccountType));
    }

    private void OAuthEventControllerOnOnAuthEventModeChanged()
    {
        try
        {
            // An existing authenticator info is kept; only a missing one is replaced by a fresh
            // Azure users setup, which also redraws the controls through the property setter.
            if (AzureAuthentication?.OAuth2AuthenticatorInfo != null)
            {
                return;
            }

            AzureAuthentication = new OAuth2Authentication
            {
                OAuth2AuthenticatorInfo = new OAuth2AuthenticatorInfoAzureUsers()
            };
            RaiseOAuth2AuthenticatorInfoBaseChanged();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }

    private async void RequestTokenButton_Click(object? sender, EventArgs e)
    {
        try
        {
            // Cleared first so a successful attempt re-enables the labels; a cancelled attempt
            // returns from the catch, but the finally block still runs, refreshing the labels and
            // clearing _isFieldModified.
            _isTokenExceptionOccured = false;
            ValidateAzureOAuth2AuthenticatorInfo();
            AzureAuthentication?.ValidateOAuth();
            await AuthorizeAndConnectUsersOAuth2Client();
            RaiseOAuth2AuthenticatorInfoBaseChanged();
        }
        catch (OperationCanceledException)
        {
            return;
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
            _isTokenExceptionOccured = true;
        }
        finally
        {
            SetLabelTextProperty();
            _isFieldModified = false;
        }
    }

    private void ValidateAzureOAuth2AuthenticatorInfo()
    {
        var authenticatorInfo = AzureAuthentication?.OAuth2AuthenticatorInfo;
        // A missing info or one that is already the users type is left as is; any other type is
        // converted to the users type before authorizing.
        if (authenticatorInfo == null || authenticatorInfo is OAuth2AuthenticatorInfoAzureUsers)
        {
            return;
        }
        
        AzureAuthentication!.OAuth2AuthenticatorInfo = OAuth2AuthenticatorInfoFactory.GetOAuth2AuthenticatorInfoType(
            AzureAuthentication?.OAuth2AuthenticatorInfo,
            OAuth2AuthenticatorInfoType.Users
        );
    }

    private async Task AuthorizeAndConnectUsersOAuth2Client()
    {
        // Example: with a stored refresh token and no edits since the last request, the refresh
        // path is taken; an empty refresh token or any edit forces an interactive authorization.
        AzureAuthentication!.Authentication = string.IsNullOrWhiteSpace(AzureAuthentication.Authentication!.RefreshToken) || _isFieldModified 
            ? await OAuth2Authorization.GetUsersOAuth2Authorization(OAuth2AuthenticatorProtocol.MSAL, AzureAuthentication.OAuth2AuthenticatorInfo)
            : await RefreshOAuth2AccessTokenWithFallback();
    }

    private async void RefreshOAuth2AccessTokenIfExpired()
    {
        try
        {
            // Nothing to refresh without an existing access token.
            if (AzureAuthentication?.Authentication == null || string.IsNullOrWhiteSpace(AzureAuthentication.Authentication!.AccessToken))
            {
                return;
            }

            var previousAccessToken = AzureAuthentication.Authentication!.AccessToken;

            AzureAuthentication.Authentication = await RefreshOAuth2AccessTokenWithFallback();

            // Labels and cluster settings are updated only when the refresh produced a different
            // access token.
            if (previousAccessToken == AzureAuthentication.Authentication!.AccessToken)
            {
                return;
            }
            SetLabelTextAndRefreshClusterSettings();
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
            ClearExistingToken();
        }
    }
    
    private void ClearExistingToken()
    {
        _isTokenExceptionOccured = true;
        SetLabelTextAndRefreshClusterSettings();
    }

    private void SetLabelTextAndRefreshClusterSettings()
    {
        SetLabelTextProperty();
        _oAuthEventController.SaveClusterSettingsInstance();
    }
    
    /// <summary>
    /// With edited fields a refresh is always forced; otherwise an unexpired token is reused as is.
    /// Any failure shows the error and falls back to a full authorization, whose own failures reach
    /// the caller.
    /// </summary>
    private async Task<WebAuthentication?> RefreshOAuth2AccessTokenWithFallback()
    {
        try
        {
            if (_isFieldModified)
            {
                return await AzureAuthentication!.RefreshAccessToken(OAuth2AuthenticatorProtocol.MSAL, AzureAuthentication.OAuth2AuthenticatorInfo, AzureAuthentication.Authentication);
            }
            return await GetOrRefreshAzureAuthentication();
        }
        catch (Exception exception)
        {
            InfoBoxWPF.ShowError(exception);
            return await OAuth2Authorization.GetUsersOAuth2Authorization(OAuth2AuthenticatorProtocol.MSAL, AzureAuthentication!.OAuth2AuthenticatorInfo);
        }
    }
    
    private async Task<WebAuthentication?> GetOrRefreshAzureAuthentication()
    {
        return !AzureAuthentication!.IsTokenExpired()
            ? AzureAuthentication.Authentication
            : await AzureAuthentication.RefreshAccessToken(OAuth2AuthenticatorProtocol.MSAL, AzureAuthentication.OAuth2AuthenticatorInfo, AzureAuthentication.Authentication);
    }
    
    private void SetLabelTextProperty()
    {
        try
        {
            // Dispatcher.Invoke runs the label update on the control's UI thread, since this can
            // be reached after awaits.
            Dispatcher.Invoke(SetLabelText);
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
    
    private void SetLabelText()
    {
        if (AzureAuthentication != null && !_isTokenExceptionOccured)
        {
            SetAccessTokenAndExpireOnLabelText();
            return;
        }
        
        AccessTokenLabelDisplay.Content = string.Empty;
        ExpireOnLabelDisplay.Content = string.Empty;
    }

    private void SetAccessTokenAndExpireOnLabelText()
    {
        var accessToken = MinimizeTokenDisplay(AzureAuthentication?.Authentication?.AccessToken);
        AccessTokenLabelDisplay.Content = accessToken ?? string.Empty;
        // DateTime.MinValue marks an unknown expiry and is shown as an empty label.
        ExpireOnLabelDisplay.Content = AzureAuthentication?.Authentication?.TokenExpiryDateTime == DateTime.MinValue 
            ? string.Empty 
            : AzureAuthentication?.Authentication?.TokenExpiryDateTime.ToString();
    }

    private string? MinimizeTokenDisplay(string? token)
    {
        if (token == null || token.Length <= 5)
        {
            return token;
        }
        
        // Example: a 12-character token keeps its first five and last five characters with the
        // sixteen asterisks between them; tokens of five characters or fewer come back unchanged.
        return token[..5] + AccessTokenAsterisk + token[^5..];
    }
    
    private void RaiseOAuth2AuthenticatorInfoBaseChanged()
    {
        OAuth2AuthenticatorInfoBaseChanged?.Invoke(this, EventArgs.Empty);
    }

    private void textBoxClientId_TextChanged(object? sender, EventArgs e)
    {
        if (_modifiedByRefresh)
        {
            return;
        }

        _isFieldModified = true;
        if (AzureAuthentication != null)
        {
            AzureAuthentication.OAuth2AuthenticatorInfo.ClientId = TextBoxClientId.Text;
        }

        RaiseOAuth2AuthenticatorInfoBaseChanged();
    }

    private void textBoxRedirectUrl_TextChanged(object? sender, EventArgs e)
    {
        if (_modifiedByRefresh)
        {
            return;
        }

        _isFieldModified = true;
        if (AzureAuthentication != null)
        {
            AzureAuthentication.OAuth2AuthenticatorInfo.RedirectUrl = TextBoxRedirectUrl.Text;
        }

        RaiseOAuth2AuthenticatorInfoBaseChanged();
    }

    private void comboBoxTenant_SelectedIndexChanged(object? sender, EventArgs e)
    {
        try
        {
            if (_modifiedByRefresh)
            {
                return;
            }

            _isFieldModified = true;

            var account = ControlUtils.GetEnumFromCombo(ComboBoxTenant, typeof(AccountType));
            if (AzureAuthentication != null)
            {
                AzureAuthentication.OAuth2AuthenticatorInfo.AccountType = (AccountType)account;
                // The tenant follows from the account type as the enum name, e.g.
                // PersonalAndOrganizations gives "common".
                AzureAuthentication.OAuth2AuthenticatorInfo.TenantId = AccountToTenant(AzureAuthentication.OAuth2AuthenticatorInfo.AccountType).ToString();
				
            }

            RaiseOAuth2AuthenticatorInfoBaseChanged();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    private Tenant AccountToTenant(AccountType? account)
    {
        // Any other account type, including null, maps to consumers.
        return account switch
        {
            AccountType.AnyOrganization => Tenant.organizations,
            AccountType.PersonalAndOrganizations => Tenant.common,
            _ => Tenant.consumers
        };
    }

    protected override void RefreshView()
    {
        try
        {
            // Raised only around the control writes below, so the TextChanged and SelectionChanged
            // handlers they trigger return early.
            _modifiedByRefresh = true;
			
            TextBoxClientId.Text = AzureAuthentication?.OAuth2AuthenticatorInfo?.ClientId ?? string.Empty;
            TextBoxRedirectUrl.Text = AzureAuthentication?.OAuth2AuthenticatorInfo?.RedirectUrl ?? string.Empty;
            SetComboBoxTenantValue();
            SetLabelTextProperty();
			
            _modifiedByRefresh = false;
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    private void SetComboBoxTenantValue()
    {
        var account = AzureAuthentication?.OAuth2AuthenticatorInfo?.AccountType;
        if (account != null)
        {
            ControlUtils.SetComboValue(ComboBoxTenant, typeof(AccountType), AzureAuthentication!.OAuth2AuthenticatorInfo.AccountType);
            return;
        }

        // An index of -1 leaves the combo box with no selection when no account type is set.
        ComboBoxTenant.SelectedIndex = -1;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        LabelAccessToken.Content = Localizable.Controls.AzureSqlServerConnectionControl_Access_Token_Text;
        LabelExpireOn.Content = Localizable.Controls.AzureSqlServerConnectionControl_Expires_On_Text;
        LabelNote.Content = Localizable.Controls.AzureSqlServerConnectionControl_Note_Text;
    }

    /// <summary>
    /// Entry point called when the control is added; the refresh it starts is async void and
    /// handles its own exceptions, so this try only covers its synchronous start.
    /// </summary>
    public void ProcessOnControlAddition()
    {
        try
        {
            RefreshOAuth2AccessTokenIfExpired();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}
