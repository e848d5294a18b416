/*
 * A WPF user control that edits one WebConnectInfo, either through basic-authentication text boxes
 * or through an OAuth2 provider tab, and can open a test-email dialog built from it. Assigning
 * Connection pushes its values into the controls, and the change handlers write user edits back
 * into that same object. The _Suspended flag is raised whenever the control fills its own
 * children, so those handlers do not copy programmatic values back. The recent-connections combo
 * is rebuilt from the user's most-recently-used list under MruTagName. Signing in and out is left
 * to subscribers of SignInRequested and SignOutRequested.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.BaseControls;

public partial class WebConnectionControlWPF : BaseUserControlWPF
{
    /// <summary>
    /// True while the control is writing to its own child controls; every change handler checks it
    /// first, so values set by code are not written back into Connection.
    /// </summary>
    private bool _Suspended;

    public WebConnectionControlWPF()
    {
        // Raised before InitializeComponent so change events fired while the XAML loads and the
        // combos fill are ignored.
        _Suspended = true;
        InitializeComponent();

        ControlUtils.FillComboWithType(comboBoxLogLevel, typeof(LoggingLevel));
        // Uses the local FillComboWithType, which drops the Exchange description, instead of the
        // shared ControlUtils helper used for the log level.
        FillComboWithType(comboBoxOAuthProvider, typeof(OAuth2Authenticators));

        DefaultPortNumber = 21;
        ButtonTestConnection.Click += buttonTestConnection_Click;

        // FillRecentCombo raises and lowers _Suspended on its own.
        FillRecentCombo();

        _Suspended = false;
    }

    private void SetAuthorizationTab()
    {
        // Index 1 is the modern (OAuth2) tab and 0 is basic authentication;
        // TabControlAuth_Selected maps the same indices back.
        tabControlAuth.SelectedIndex = OAuth2AuthenticatorInfo.UseOAuth2Authentication ? 1 : 0;
    }
    
    public Grid PanelProtocolAuthInfo => panelProtocolAuthInfo;

    private void TabControlAuth_Selected(object? sender, RoutedEventArgs e)
    {
        if (OAuth2AuthenticatorInfo == null || _Suspended)
        {
            return;
        }

        // Switching tabs flips the authentication mode, and RefreshView then populates only the
        // tab for the new mode.
        OAuth2AuthenticatorInfo.UseOAuth2Authentication = tabControlAuth.SelectedIndex == 1;
        RefreshView();
    }

    public bool ButtonSignOutEnabled
    {
        get => buttonSignOut.IsEnabled;
        set => buttonSignOut.IsEnabled = value;
    }

    public bool AuthControlEnabled
    {
        get => authControl.IsEnabled;
        set => authControl.IsEnabled = value;
    }

    public bool TabBasicConnectionEnabled
    {
        get => tabPageBasicAuthentication.IsEnabled;
        set => tabPageBasicAuthentication.IsEnabled = value;
    }

    public bool ComboBoxOAuthProviderEnabled
    {
        get => comboBoxOAuthProvider.IsEnabled;
        set => comboBoxOAuthProvider.IsEnabled = value;
    }

    private bool _TestConnectionEnabled = true;

    public bool TestConnectionEnabled
    {
        get => _TestConnectionEnabled;
        set
        {
            // Visibility is applied at once rather than waiting for the next RefreshView.
            _TestConnectionEnabled = value;
            ToggleTestConnectionButton();
        }
    }

    private string _MruTagName = "WebConnection";

    public string MruTagName
    {
        get => _MruTagName;
        set
        {
            // Changing the tag reloads the recent list from the MRU entries stored under the new
            // tag.
            _MruTagName = value;
            FillRecentCombo();
        }
    }

    private WebConnectInfo _Connection;

    public WebConnectInfo Connection
    {
        get => _Connection;
        set
        {
            // A non-null value is copied into the controls; null only blanks the URL, login,
            // password, retries and timeout fields.
            _Connection = value;
            if (value != null)
            {
                RefreshView();
            }
            else
            {
                ClearView();
            }
        }
    }

    private OAuth2AutheticatorInfoBase _OAuth2AuthenticatorInfo;

    public OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo
    {
        get => _OAuth2AuthenticatorInfo;
        set
        {
            // Only a non-null value moves the tab selection; null leaves the current tab as it is.
            _OAuth2AuthenticatorInfo = value;
            if (value != null)
            {
                SetAuthorizationTab();
            }
        }
    }

    public int DefaultPortNumber { get; set; }

    private void comboBoxRecent_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (_Suspended)
        {
            return;
        }
        // The chosen entry becomes the live Connection, and its authentication and the OAuth2
        // fields are wiped. The view is redrawn again because the Connection setter refreshed
        // before that reset.
        if (comboBoxRecent.SelectedItem is WebConnectInfo item)
        {
            Connection = item;
            ResetOAuth2Info();
            RefreshView();
        }
    }

    public void DisableAdditionalControls()
    {
      // When a user is signed in, only the sign-out button stays usable, and the provider and
      // basic-auth controls lock.
      buttonSignOut.IsEnabled = true;
      authControl.IsEnabled = !OAuth2UserSignedIn;
      authControl.IsEnabled = !OAuth2UserSignedIn;
      tabPageBasicAuthentication.IsEnabled = !OAuth2UserSignedIn;
      comboBoxOAuthProvider.IsEnabled = !OAuth2UserSignedIn;
    }

    private void ResetOAuth2Info()
    {
        // A fresh WebAuthentication drops any tokens the selected entry carried.
        Connection.Authentication = new WebAuthentication();
        OAuth2AuthenticatorInfo.ResetFields();
    }

    private void ComboBoxLogLevel_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (_Suspended || Connection == null)
        {
            return;
        }

        // If no enum value is read from the combo, the log level keeps its previous value.
        object enumFromCombo = ControlUtils.GetEnumFromCombo(comboBoxLogLevel, typeof(LoggingLevel));
        if (enumFromCombo != null)
        {
            Connection.LogLevel = (LoggingLevel)enumFromCombo;
        }
    }

    private void FillRecentCombo()
    {
        // Suspension stops Items.Clear and the additions from firing
        // comboBoxRecent_SelectedIndexChanged and swapping Connection.
        _Suspended = true;
        comboBoxRecent.Items.Clear();
        // Each MRU item's Name holds a WebConnectInfo serialized as XML.
        foreach (MruItem mruItem in JaldaLinContext.Client.UserContext.GetListForDisplay(MruTagName))
        {
            // An entry that fails to deserialize or cast is skipped silently, and the remaining
            // entries still load.
            try
            {
                WebConnectInfo item = (WebConnectInfo)XmlConverter.XmlToClassObject(mruItem.Name, typeof(WebConnectInfo));
                // Entries with no Detail cannot be shown, because Detail is the display member. An
                // entry is also skipped if its access token is non-null, even an empty one.
                if (string.IsNullOrEmpty(item.Detail) || item.Authentication.AccessToken != null)
                {
                    continue;
                }

                comboBoxRecent.Items.Add(item);
            }
            catch
            {
            }
        }

        comboBoxRecent.DisplayMemberPath = "Detail";
        _Suspended = false;
    }

    private void checkBoxForceSsl_CheckedChanged(object? sender, EventArgs e)
    {
        if (_Suspended || Connection == null) return;

        // An indeterminate (null) check state is stored as false.
        Connection.RequireSSL = checkBoxForceSsl.IsChecked.GetValueOrDefault();
    }

    private void buttonTestConnection_Click(object? sender, EventArgs e)
    {
        TestConnection();
    }

    public void TestConnection()
    {
        // The dialog is modal, so this call returns only after the test form closes.
        var mailSetup = CreateMailSetup();

        var form = new FormSendTestEmailWPF();

        form.MailSetup = mailSetup;
        form.ShowDialog();
    }
    
    private MailSetup CreateMailSetup()
    {
        var mailSetup = new MailSetup();

        // With no Connection the setup keeps its defaults. The login name is used both as the
        // sender address and as the user id.
        if (Connection != null)
        {
            mailSetup.Host = Connection.Url;
            mailSetup.Port = Connection.Port;
            mailSetup.FromAddress = Connection.UserName.Value;
            mailSetup.UserId = Connection.UserName.Value;
            mailSetup.Password = Connection.Password;
            mailSetup.UseSSL = Connection.RequireSSL;
        }

        return mailSetup;
    }

    private void ClearView()
    {
        _Suspended = true;
        textBoxFtpURl.Text = string.Empty;
        textBoxLogin.Text = string.Empty;
        textBoxPassword.Password = string.Empty;
        textBoxRetries.Text = string.Empty;
        textBoxTimeout.Text = string.Empty;
        _Suspended = false;
    }

    protected void RefreshView()
    {
        // Suspension covers every control write below. A missing authenticator info is replaced
        // with a default instance, and that assignment also reselects the tab through the property
        // setter.
        _Suspended = true;
        ToggleTestConnectionButton();

        if (OAuth2AuthenticatorInfo == null)
        {
            OAuth2AuthenticatorInfo = new OAuth2AutheticatorInfoBase();
        }

        if (OAuth2AuthenticatorInfo.UseOAuth2Authentication)
        {
            PopulateOAuth2Tab();
        }
        else
        {
            PopulateBasicAuthTab();
        }

        _Suspended = false;
    }
    
    public bool OAuth2UserSignedIn
    {
        get
        {
            // Signed in requires both tokens to be non-empty. An access token with an empty
            // refresh token counts as signed out.
            return !string.IsNullOrEmpty(Connection.Authentication.AccessToken) &&
                   !string.IsNullOrEmpty(Connection.Authentication.RefreshToken);
        }
    }
    
    public bool OAuth2InfoProvided =>  OAuth2AuthenticatorInfo.RequiredInfoProvided();
    
    public void OAuth2InfoValid()
    {
       OAuth2AuthenticatorInfo.ProvidedInfoValid();
    }

    public void PopulateOAuth2Tab()
    {
        // SetAccountInfo shows the account and disables authControl. When no one is signed in,
        // ResetAccountInfo then overrides it with the sign-in prompt and re-enables the control,
        // so the order matters.
        ControlUtils.SetComboValue(comboBoxOAuthProvider, typeof(OAuth2Authenticators), OAuth2AuthenticatorInfo.OAuth2Authenticator);
        SetAccountInfo();

        if (!OAuth2UserSignedIn)
        {
          ResetAccountInfo();
        }

        SetSignInSignOutButtonText();
        HandleSignInButtonVisibility();
    }

    private void SetAccountInfo()
    {
      labelAccount.Content = Connection.Authentication.UserName.Value;

      ControlUtils.SetComboValue(comboBoxOAuthProvider, typeof(OAuth2Authenticators), OAuth2AuthenticatorInfo.OAuth2Authenticator);

      // authControl is given the current info before being disabled.
      authControl.OAuth2AuthenticatorInfo = OAuth2AuthenticatorInfo;
      authControl.DisableControl();
    }

    private void ResetAccountInfo()
    {
      labelAccount.Content = Localizable.Controls.PleaseSignInWithEmailAccount;
      authControl.EnableControl();
    }

    private void PopulateBasicAuthTab()
    {
        if (Connection == null)
        {
            return;
        }

        textBoxFtpURl.Text = Connection.Url;
        // A null UserName or Password shows as an empty box.
        textBoxLogin.Text = Connection.UserName != null ? Connection.UserName.Value : "";
        textBoxPassword.Password = Connection.Password != null ? Connection.Password.Value : "";
        textBoxRetries.Text = Connection.RetryCount.ToString();
        textBoxTimeout.Text = Connection.Timeout.ToString();
        textBoxPort.Text = Connection.Port.ToString();
        checkBoxForceSsl.IsChecked = Connection.RequireSSL;
        ControlUtils.SetComboValue(comboBoxLogLevel, typeof(LoggingLevel), Connection.LogLevel);
    }

    private void ToggleTestConnectionButton()
    {
        // Hidden keeps the button's layout space, unlike Collapsed.
        ButtonTestConnection.Visibility = TestConnectionEnabled ? Visibility.Visible : Visibility.Hidden;
    }

    protected int GetInteger(TextBox boxControl)
    {
        return GetInteger(boxControl.Text);
    }

    /// <summary>
    /// TryParse leaves result at 0 on failure, so "12a" or "" yields 0.
    /// </summary>
    protected int GetInteger(string text)
    {
        var result = 0;
        int.TryParse(text, out result);

        return result;
    }

    /// <summary>
    /// Invalid text is replaced by the field's current value under suspension, so the restore does
    /// not re-enter the handler. For example, field 5 and text "5x" reset the box to "5".
    /// </summary>
    protected void SetIntegerField(TextBox box, ref int integerField)
    {
        if (_Suspended)
        {
            return;
        }

        int value = 0;
        if (!int.TryParse(box.Text, out value))
        {
            _Suspended = true;
            box.Text = integerField.ToString();
            _Suspended = false;

            return;
        }

        integerField = value;
    }

    private void textBoxRetries_TextChanged(object? sender, EventArgs e)
    {
        if (_Suspended || Connection == null)
        {
            return;
        }

        // Unparsable text stores 0 rather than keeping the previous count; port and timeout below
        // behave the same way.
        Connection.RetryCount = GetInteger(textBoxRetries.Text);
    }

    private void textBoxPassword_TextChanged(object sender, EventArgs e)
    {
        if (_Suspended || Connection == null)
        {
            return;
        }

        // Writes into the existing Password object's Value rather than replacing the object.
        Connection.Password.Value = textBoxPassword.Password;
    }

    private void textBoxPort_TextChanged(object? sender, EventArgs e)
    {
        if (_Suspended || Connection == null) return;

        Connection.Port = GetInteger(textBoxPort.Text);
    }

    private void textBoxLogin_TextChanged(object? sender, EventArgs e)
    {
        if (_Suspended || Connection == null) return;

        Connection.UserName.Value = textBoxLogin.Text;
    }

    private void textBoxTimeout_TextChanged(object? sender, EventArgs e)
    {
        if (_Suspended || Connection == null)
        {
            return;
        }

        Connection.Timeout = GetInteger(textBoxTimeout.Text);
    }

    private void textBoxFtpURl_TextChanged(object? sender, EventArgs e)
    {
        if (_Suspended || Connection == null) return;

        Connection.Url = textBoxFtpURl.Text;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        labelLoginName.Content = Localizable.Controls.WebConnectionControl_labelLoginName_Text;
        labelPassword.Content = Localizable.Controls.WebConnectionControl_labelPassword_Text;
        labelURL.Content = Localizable.Controls.WebConnectionControl_labelURL_Text;
        groupBoxConnectionInfo.Header = Localizable.Controls.WebConnectionControl_groupBoxConnectionInfo_Text;
        checkBoxForceSsl.Content = Localizable.Controls.WebConnectionControl_checkBoxForceSsl_Text;
        labelPort.Content = Localizable.Controls.WebConnectionControl_labelPort_Text;
        labelRetries.Content = Localizable.Controls.WebConnectionControl_labelRetries_Text;
        labelTimeout.Content = Localizable.Controls.WebConnectionControl_labelTimeout_Text;
        ButtonTestConnection.Content = Localizable.Controls.WebConnectionControl_buttonTestConnection_Text;
        label1.Content = Localizable.Controls.WebConnectionControl_label1_Text;
        groupBoxConnectionLogging.Header = Localizable.Controls.FtpProtocolDetailsControlBase_groupBox1_Text;
        label2.Content = Localizable.Controls.WebConnectionControl_label2_Text;
        label7.Content = Localizable.Controls.WebConnectionControl_label7_Text;
        labelProvider.Content = Localizable.Controls.Provider;
        tabPageModernAuth.Header = Localizable.Controls.ModernAuthentication;
        labelSignedInAccount.Content = Localizable.Controls.SignedInAccount;
        tabPageBasicAuthentication.Header = Localizable.Controls.BasicAuthentication;
    }

    private void enumComboBoxOAuthProvider_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (comboBoxOAuthProvider.SelectedItem == null)
        {
            return;
        }

        // The combo holds description strings, so the selection is mapped back to the enum value
        // through its description.
        var authenticationOption = (OAuth2Authenticators)EnumProcessor.GetValueForDescription(typeof(OAuth2Authenticators),
            comboBoxOAuthProvider.SelectedItem.ToString());

        OAuth2AuthenticatorInfo.OAuth2Authenticator = authenticationOption;
        // The factory builds provider-specific info for IMAP from the current instance. The result
        // replaces the property, whose setter reselects the auth tab.
        OAuth2AuthenticatorInfo =
            OAuth2AuthenticatorInfoFactory.GetAuthenticatorInfo(OAuth2AuthenticatorInfo, EmailProtocol.Imap);

        UpdateFormForProvider();
    }

    private void UpdateFormForProvider()
    {
        RefreshProviderControls();
    }

    /// <summary>
    /// Refreshes all controls related to the selected email provider to reflect the currently selected provider's values.
    /// </summary>
    private void RefreshProviderControls()
    {
        // A new control instance from the factory replaces both the authControl field and the
        // panel's only child.
        authControl =
            OAuth2AuthenticatorControlFactory.GetOAuth2Control(OAuth2AuthenticatorInfo);

        StackPanelProviderAuthentication.Children.Clear();
        StackPanelProviderAuthentication.Children.Add(authControl);

        HandleSignInButtonVisibility();
        tabPageModernAuth.Visibility = Visibility.Visible;
    }
    
    private void HandleSignInButtonVisibility()
    {
        // The sign-in/out button appears only once a provider is selected.
        buttonSignOut.Visibility = comboBoxOAuthProvider.SelectedItem != null ? Visibility.Visible : Visibility.Hidden;
    }

    private void SetSignInSignOutButtonText()
    {
        buttonSignOut.Content = OAuth2UserSignedIn ? Localizable.Controls.Sign_Out : Localizable.Controls.Sign_In;
    }

    private void buttonSignOut_Click(object? sender, RoutedEventArgs e)
    {
        //if OAuth is signed-in then sign-out button will call SignOut
        //else button will call SignIn
        if (OAuth2UserSignedIn)
        {
            // After subscribers sign out, a new WebConnectInfo replaces Connection through its
            // setter. Both views then redraw, so the sign-in state is read from the new object.
            SignOutRequested?.Invoke();
            Connection = new WebConnectInfo();
            authControl.RefreshView();
            RefreshView();
        }
        else
        {
            // Sign-in itself is done by subscribers; nothing here updates Connection afterwards.
            SignInRequested?.Invoke();
        }
    }

    public delegate void SignInOAuth2Account();

    public event SignInOAuth2Account? SignInRequested;

    public event SignInOAuth2Account? SignOutRequested;

    private void FillComboWithType(ComboBox comboBox, Type enumType)
    {
        comboBox.Items.Clear();

        foreach (string item in EnumProcessor.GetDescriptions(enumType))
        {
            // Matching is by description text, so Exchange never appears among the options.
            if (item != EnumProcessor.GetDescription(typeof(OAuth2Authenticators), OAuth2Authenticators.Exchange))
            {
                comboBox.Items.Add(item);
            }
        }
    }
}
