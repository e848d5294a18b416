/*
 * Lets the user pick the cluster's authentication mode, such as none, Windows or Azure, and hosts
 * the matching setup control in a panel under the combo box. On load the mode is inferred from
 * ClusterSettings and recorded as the "previous" mode. Later combo changes are acted on only after
 * SetControlVisible. Leaving a mode that still has other unlocked users first asks for
 * confirmation, then deactivates and locks those users. Edits in the child controls are written
 * straight into ClusterSettings, and just before settings are saved the values of unselected modes
 * are cleared.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public partial class AuthenticationModesControlWpf : BaseControl_WPF
{
    /// <summary>
    /// Combo index of the last accepted mode. -1 means none has been recorded yet, and
    /// IsAuthenticationModeSame treats that as "unchanged", so selection changes are ignored until
    /// SetDefaultAuthenticationMode runs on load.
    /// </summary>
    private int _previousAuthenticationModeComboBoxValue = -1;
    /// <summary>
    /// Enum name of the last accepted mode, turned back into a value by
    /// GetAuthenticationMode(string). The initial empty string maps to None.
    /// </summary>
    private string _previousAuthenticationModesText = string.Empty;
    /// <summary>
    /// True only while RefreshView pushes settings into the child controls, so their change
    /// handlers do not write the same values back into ClusterSettings.
    /// </summary>
    private bool _modifiedByRefresh;
    /// <summary>
    /// Set only by SetControlVisible; until then, combo selection changes are not acted on.
    /// </summary>
    private bool _controlVisible;
    private bool _eventRegistered;
    /// <summary>
    /// Re-entrancy guard: while one selection change is being handled, selection changes raised by
    /// this code (such as reverting the index) return early.
    /// </summary>
    private bool _changingIndexProgrammatically;
    private WindowsAuthenticationSetupControlWpf _windowsAuthenticationSetupControl;
    private AzureAuthenticationSetupControlWpf _azureAuthenticationSetupControl;
    private readonly OAuthEventController _oAuthEventController = OAuthEventController.GetCurrentInstance();

    public AuthenticationModesControlWpf()
    {
        // The child setup controls are created first because RegisterEventHandler subscribes to
        // their events and LocalizeStrings writes one of their labels. The combo box exists only
        // after InitializeComponent, so it is filled afterwards.
        InitializeAuthenticationControls();
        InitializeComponent();
        FillComboBoxValues();
        RegisterEventHandler();
    }

    /// <summary>
    /// Null whenever the bound instance is not a ClusterSettings; each handler that writes settings
    /// checks for this.
    /// </summary>
    private ClusterSettings ClusterSettings => CurrentInstance as ClusterSettings;

    private void InitializeAuthenticationControls()
    {
        _windowsAuthenticationSetupControl = new WindowsAuthenticationSetupControlWpf();
        _azureAuthenticationSetupControl = new AzureAuthenticationSetupControlWpf(new OAuth2AuthenticatorInfoAzureUsers());
    }

    private void FillComboBoxValues()
    {
        // Each item is an anonymous object pairing an enum value with its description.
        // GetSelectedAuthenticationMode reads the Value back through dynamic.
        AuthenticationModeComboBox.ItemsSource = Enum.GetValues(typeof(AuthenticationModes))
            .Cast<AuthenticationModes>()
            .Select(mode => new { Value = mode, Description = EnumProcessor.GetDescription(mode) });
    }

    protected override void RefreshView()
    {
        // The flag wraps both assignments so any change events these setters raise are skipped by
        // the handlers. With no settings, both children receive null.
        _modifiedByRefresh = true;

        _windowsAuthenticationSetupControl.ServerAddress = ClusterSettings?.WindowsAuthAddress;
        _azureAuthenticationSetupControl.AzureAuthentication = ClusterSettings?.OAuth2Authentication;

        _modifiedByRefresh = false;
    }

    private void RegisterEventHandler()
    {
        // Prevents the handlers from being attached twice, which would run each one twice per
        // event.
        if (_eventRegistered)
        {
            return;
        }

        Loaded += OnLoad;
        AuthenticationModeComboBox.SelectionChanged += AuthenticationModeComboBox_SelectedIndexChanged;
        _windowsAuthenticationSetupControl.ServerAddressChanged += WindowsAuthenticationSetupControl_ServerAddressChanged;
        _azureAuthenticationSetupControl.OAuth2AuthenticatorInfoBaseChanged += AzureAuthenticationSetupControlOAuth2AuthenticatorInfoBaseChanged;
        _oAuthEventController.OnPerformActionBeforeSavingClusterSettings += OAuthEventControllerOnOnPerformActionBeforeSavingClusterSettings;
        _eventRegistered = true;
    }

    private void OnLoad(object sender, EventArgs e)
    {
        SetDefaultAuthenticationMode();
    }

    /// <summary>
    /// Runs before cluster settings are saved and clears the values of modes that are not selected.
    /// None clears both, Windows drops the OAuth2 settings, and any other mode empties the Windows
    /// address and calls the Azure control's token reset. Without settings or a selection, nothing
    /// changes.
    /// </summary>
    private void OAuthEventControllerOnOnPerformActionBeforeSavingClusterSettings()
    {
        try
        {
            if (ClusterSettings == null || AuthenticationModeComboBox?.SelectedItem == null)
            {
                return;
            }

            var selectedAuthMode = GetSelectedAuthenticationMode();

            switch (selectedAuthMode)
            {
                case AuthenticationModes.None:
                    ClusterSettings.OAuth2Authentication = null;
                    ClusterSettings.WindowsAuthAddress = string.Empty;
                    break;
                case AuthenticationModes.WindowsAuthentication:
                    ClusterSettings.OAuth2Authentication = null;
                    break;
                default:
                    ClusterSettings.WindowsAuthAddress = string.Empty;
                    _azureAuthenticationSetupControl.ResetAuthenticationOnTokenException();
                    break;
            }
        }
        catch (Exception exception)
        {
            ToastNotification.ShowError(exception);
        }
    }

    public void SetControlVisible()
    {
        _controlVisible = true;
    }

    private void AzureAuthenticationSetupControlOAuth2AuthenticatorInfoBaseChanged(object sender, EventArgs e)
    {
        // Only user edits in the Azure control are copied into ClusterSettings; changes made by
        // RefreshView are ignored.
        if (_modifiedByRefresh || ClusterSettings == null)
        {
            return;
        }

        ClusterSettings.OAuth2Authentication = _azureAuthenticationSetupControl.AzureAuthentication;
    }

    private void WindowsAuthenticationSetupControl_ServerAddressChanged(object sender, EventArgs e)
    {
        // Same rule as the Azure handler, applied to the Windows server address.
        if (_modifiedByRefresh || ClusterSettings == null)
        {
            return;
        }

        ClusterSettings.WindowsAuthAddress = _windowsAuthenticationSetupControl.ServerAddress;
    }

    private void AuthenticationModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            AuthenticationModeComboBoxSelectedIndexChanged();
        }
        catch (Exception exception)
        {
            InfoBoxWPF.ShowError(exception);
        }
        finally
        {
            // Clears the guard even when handling throws, so later selections are not silently
            // ignored.
            _changingIndexProgrammatically = false;
        }
    }

    private void AuthenticationModeComboBoxSelectedIndexChanged()
    {
        if (_changingIndexProgrammatically)
        {
            return;
        }

        // The flag stays set through PerformSelectedIndexChanged. If the prompt's "No" path resets
        // SelectedIndex, the nested SelectionChanged therefore returns early instead of prompting
        // again.
        _changingIndexProgrammatically = true;

        PerformSelectedIndexChanged();

        _changingIndexProgrammatically = false;
    }

    /// <summary>
    /// Performs the selected index changes for authentication modes.
    /// </summary>
    private void PerformSelectedIndexChanged()
    {
        if (!ShouldHandleSelectedIndexChanged())
        {
            return;
        }

        HandleSelectedIndexChanged();
    }

    /// <summary>
    /// Determines whether the selected index changed should be shown based on control visibility and authentication mode.
    /// </summary>
    /// <returns>True if the selected index changed should be shown; otherwise, false.</returns>
    private bool ShouldHandleSelectedIndexChanged()
    {
        // Example: previous index 1, user picks 2, control visible: handled. Picking 1 again, or
        // any change before load while the index is still -1: ignored.
        return _controlVisible && !IsAuthenticationModeSame();
    }

    /// <summary>
    /// Handles the selected index changed for authentication modes.
    /// </summary>
    private void HandleSelectedIndexChanged()
    {
        var authenticationModeCurrent = GetSelectedAuthenticationMode();
        // The previous mode comes from the stored name, because the combo already shows the new
        // selection.
        var previousAuthMode = GetAuthenticationMode(_previousAuthenticationModesText);

        // If the old mode has no unlocked users besides the signed-in one, the switch happens at
        // once; otherwise the user is asked before those users are deactivated.
        if (!AreUsersActivatedForAuthenticationMode(previousAuthMode))
        {
            ChangeAuthenticationModeControlWithNoDeactivatedUsers(authenticationModeCurrent);
        }
        else
        {
            DisplayMessageBoxDeactivateUsers(authenticationModeCurrent, previousAuthMode);
        }
    }

    private AuthenticationModes GetSelectedAuthenticationMode()
    {
        // Items are anonymous objects from FillComboBoxValues, so Value is read dynamically and
        // cast back to the enum.
        return (AuthenticationModes)((dynamic)AuthenticationModeComboBox.SelectedItem).Value;
    }

    private void ChangeAuthenticationModeControlWithNoDeactivatedUsers(AuthenticationModes authenticationMode)
    {
        ChangeControl(authenticationMode);
        // ChangeControl has just stored the current index, so this assigns the same index and the
        // selection does not move.
        AuthenticationModeComboBox.SelectedIndex = _previousAuthenticationModeComboBoxValue;
    }

    private void ChangeControl(AuthenticationModes authenticationMode)
    {
        SetControlOnPanel(authenticationMode);
        _previousAuthenticationModesText = authenticationMode.ToString();
        _previousAuthenticationModeComboBoxValue = AuthenticationModeComboBox.SelectedIndex;
        // The previous-mode fields are updated before notifying the shared OAuthEventController,
        // so later changes compare against the new mode.
        _oAuthEventController.ChangedAuthenticationMode();
    }

    private bool IsAuthenticationModeSame()
    {
        return _previousAuthenticationModeComboBoxValue == -1
               || AuthenticationModeComboBox.SelectedIndex == _previousAuthenticationModeComboBoxValue;
    }

    /// <summary>
    /// async void, so exceptions are caught here; the combo handler cannot observe them.
    /// </summary>
    private async void DisplayMessageBoxDeactivateUsers(AuthenticationModes authenticationModeCurrent, AuthenticationModes previousAuthMode)
    {
        try
        {
            if (
                MessageBoxWPF.Show(
                    string.Format($"{Localizable.Messages.ChangingAuthenticationMethod.Text}",
                        EnumProcessor.GetDescription(typeof(AuthenticationModes), previousAuthMode)),
                    Localizable.Strings.ChangingAuthenticationMethodTitle,
                    MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                // The modal box returns before any await, so this revert happens while the
                // selection guard is still set, and the resulting SelectionChanged is ignored.
                AuthenticationModeComboBox.SelectedIndex = _previousAuthenticationModeComboBoxValue;
            }
            else
            {
                // Order on "Yes": deactivate the old mode's users, refresh the server browser,
                // then swap the panel and record the new mode. ChangeControl runs only after the
                // refresh completes.
                DeactivateUsers(previousAuthMode);
                await RefreshServerBrowserAsync();
                ChangeControl(authenticationModeCurrent);
            }
        }
        catch (Exception exception)
        {
            ToastNotification.ShowError(exception);
        }
    }

    private static async Task RefreshServerBrowserAsync()
    {
        try
        {
            // If no docked window is registered under "ServerBrowser", or it is another type, the
            // refresh is skipped. Errors become a toast rather than propagating, so the mode
            // switch continues.
            var serverBrowserView = IdeManager.Instance.GetDockableWindowInnerControl("ServerBrowser") as ServerBrowserControlWPF;
            if (serverBrowserView != null)
            {
                await serverBrowserView.RefreshAsync(false);
            }
        }
        catch (Exception exception)
        {
            ToastNotification.ShowError(exception);
        }
    }

    /// <summary>
    /// Deactivates and locks all users of the given authentication mode, except the current user.
    /// </summary>
    /// <param name="authenticationModes">The authentication modes.</param>
    private void DeactivateUsers(AuthenticationModes authenticationModes)
    {
        var users = JaldaLinContext.Client.Servers.Current.GetAllUsers();

        foreach (var user in users)
        {
            var userAuthProvider = user.UserAuthenticationProvider.ToString();

            // Users whose provider name matches the mode are deactivated on the server, and the
            // fetched object is also marked locked. The signed-in user is kept unless already
            // locked out.
            if (!IsUserDeactivateNotRequired(authenticationModes, userAuthProvider, user))
            {
                JaldaLinContext.Client.Servers.Current.DeactivateUser(user);
                user.IsLockedOut = true;
            }
        }
    }

    private bool IsUserDeactivateNotRequired(AuthenticationModes authenticationModes, string userAuthProvider, User user)
    {
        // Returns true (keep the user) when the provider differs from the mode, or when this is
        // the signed-in user, matched by provider and user name, and not locked out. Example: mode
        // Windows, signed-in Windows user "admin" unlocked is kept; another Windows user is
        // deactivated; Azure users are untouched.
        return userAuthProvider != authenticationModes.ToString()
               || (user.IsLockedOut == false
                   && JaldaLinContext.Client.UserContext.UserAuthenticationProvider == userAuthProvider
                   && user.UserName == JaldaLinContext.Client.UserContext.Name);
    }

    /// <summary>
    /// Determines whether there are any users which activated related with selected authentication mode or not.
    /// </summary>
    /// <param name="authenticationModes">The authentication modes.</param>
    private bool AreUsersActivatedForAuthenticationMode(AuthenticationModes authenticationModes)
    {
        try
        {
            // Matching compares enum names, so UserAuthenticationProvider and AuthenticationModes
            // must share member names for a user to count.
            var activatedUsers =
                JaldaLinContext.Client.Servers.Current.GetAllUsers()
                    .Where(user => user.UserAuthenticationProvider.ToString() == authenticationModes.ToString() && !user.IsLockedOut)
                    .ToArray();

            var isCurrentUserActivated = activatedUsers.Any(user => user.UserAuthenticationProvider.ToString() == JaldaLinContext.Client.UserContext.UserAuthenticationProvider && user.UserName == JaldaLinContext.Client.UserContext.Name);

            // Examples: only the signed-in user unlocked gives false, so the switch happens
            // without a prompt. The signed-in user plus one other gives 2, so true. No users gives
            // false. A failed query also returns false, so the switch proceeds unprompted.
            if (activatedUsers.Length == 1 && isCurrentUserActivated)
            {
                return false;
            }

            return activatedUsers.Length != 0;
        }
        catch (Exception exception)
        {
            ToastNotification.ShowError(exception);
            return false;
        }
    }

    private void SetDefaultAuthenticationMode()
    {
        try
        {
            var authMode = GetAuthenticationMode();

            // These are fresh anonymous objects, so matching the ItemsSource entries relies on
            // anonymous types' value-based Equals. A mode with no matching item leaves
            // SelectedItem null.
            AuthenticationModeComboBox.SelectedItem = Enum
                .GetValues(typeof(AuthenticationModes))
                .Cast<AuthenticationModes>()
                .Select(mode => new { Value = mode, Description = EnumProcessor.GetDescription(mode) })
                .FirstOrDefault(item => item.Value == authMode);

            SetControlOnPanel(authMode);

            // On first load, the SelectionChanged raised above ran while the stored index was
            // still -1, so it was ignored. Recording the mode here makes later user changes count.
            _previousAuthenticationModesText = authMode.ToString();
            _previousAuthenticationModeComboBoxValue = AuthenticationModeComboBox.SelectedIndex;
        }
        catch (Exception exception)
        {
            ToastNotification.ShowError(exception);
        }
    }

    private AuthenticationModes GetAuthenticationMode()
    {
        // Windows takes precedence: a non-blank address means Windows even if Azure info exists.
        // Otherwise the mode is Azure only when OAuth2AuthenticatorInfo is present, and None when
        // settings are missing.
        if (!string.IsNullOrWhiteSpace(ClusterSettings?.WindowsAuthAddress))
        {
            return AuthenticationModes.WindowsAuthentication;
        }

        return ClusterSettings?.OAuth2Authentication?.OAuth2AuthenticatorInfo == null
            ? AuthenticationModes.None
            : AuthenticationModes.AzureAuthentication;
    }

    private void SetControlOnPanel(AuthenticationModes mode)
    {
        try
        {
            // The panel holds at most one setup control. Clearing it first stops mode switches
            // from stacking the reused control instances.
            if (ControlPanel.Children.Count > 0)
            {
                ControlPanel.Children.Clear();
            }

            // None, or any unlisted mode, maps to null, which leaves the panel empty.
            UIElement selectedControl = mode switch
            {
                AuthenticationModes.WindowsAuthentication => _windowsAuthenticationSetupControl,
                AuthenticationModes.AzureAuthentication => _azureAuthenticationSetupControl,
                _ => null
            };

            AddAuthControlInControlPanel(selectedControl);
        }
        catch (Exception exception)
        {
            ToastNotification.ShowError(exception);
        }
    }

    private void AddAuthControlInControlPanel(UIElement selectedControl)
    {
        if (selectedControl == null)
        {
            return;
        }

        ControlPanel.Children.Add(selectedControl);

        // Controls implementing IAuthControlAdditionHandler get a hook that runs after they are
        // placed in the panel.
        if (selectedControl is IAuthControlAdditionHandler handler)
        {
            handler.ProcessOnControlAddition();
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        // The Windows control's LDAP path label takes its text from this control's localization
        // entry.
        _windowsAuthenticationSetupControl.LdapPathLabel.Content =
            Localizable.Controls.ClusterGeneralPropertiesControl_windowsAuthControl_ldapPathLabelText;
    }

    /// <summary>
    /// Gets the authentication mode depending on the authentication mode string.
    /// </summary>
    /// <param name="authenticationMode">Authentication Mode.</param>
    /// <returns>Authentication Mode.</returns>
    private AuthenticationModes GetAuthenticationMode(string authenticationMode)
    {
        // Inverse of the ToString stored by ChangeControl; an empty or unknown name yields None.
        return authenticationMode switch
        {
            nameof(AuthenticationModes.WindowsAuthentication) => AuthenticationModes.WindowsAuthentication,
            nameof(AuthenticationModes.AzureAuthentication) => AuthenticationModes.AzureAuthentication,
            _ => AuthenticationModes.None
        };
    }
}
