/*
 * Edits bearer-token credentials held on a DataflowItemDataRest object, in one of two modes chosen
 * by AuthInfo.ProvideTokenManually. Basic mode uses user name, password and token URL; manual mode
 * uses token, refresh value, token URL, client id and secret. Setting DataflowItemDataRestInstance
 * fills the controls through RefreshView, which raises _suspended so the change handlers do not
 * write those values back. Handlers are added on Loaded and removed on Unloaded; each copies an
 * edit into the data object and clears that control's error mark. ApplyValidation checks the
 * basic-mode fields, and ButtonRequestToken_Click uses them to fetch an access token.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.DataTransfer.REST;
using Selmerel.Core.RestApi;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System.Windows;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for BearerCredentialEditorWPF.xaml
    /// </summary>
    public partial class BearerCredentialEditorWPF : BaseUserControlWPF, ICredentialEditor
    {
        private DataflowItemDataRest _dataflowItemDataRestInstance;
        /// <summary>
        /// True only while RefreshView writes to the controls. Every change and radio handler
        /// returns early while it is set; otherwise setting a radio button would clear the other
        /// panel's fields.
        /// </summary>
        private bool _suspended;
        public BearerCredentialEditorWPF()
        {
            InitializeComponent();
            // Handlers are attached on Loaded rather than here, so each Loaded/Unloaded pair adds
            // and removes them once.
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SubscribeEvents();
        }

        private void SubscribeEvents()
        {
            textBoxPassword.PasswordChanged += TextBoxPassword_TextChanged;
            textBoxUserName.TextChanged += TextBoxUserName_TextChanged;
            textBoxTokenUrl.TextChanged += TextBoxTokenUrl_TextChanged;
            txtToken.TextChanged += TxtToken_TextChanged;
            txtRefresh.TextChanged += TxtRefresh_TextChanged;
            txtTokenUrl.TextChanged += TxtTokenUrl_TextChanged;
            txtClientId.TextChanged += TxtClientId_TextChanged;
            txtSecret.PasswordChanged += TxtSecret_TextChanged;
            radioManuall.Checked += radioManuall_CheckedChanged;
            radioBasic.Checked += radioBasic_CheckedChanged;
            // OnUnloaded is added together with the field handlers, so it is re-added on the next
            // Loaded after UnsubscribeEvents removes it.
            Unloaded += OnUnloaded;
        }

        private void UnsubscribeEvents()
        {
            textBoxPassword.PasswordChanged -= TextBoxPassword_TextChanged;
            textBoxUserName.TextChanged -= TextBoxUserName_TextChanged;
            textBoxTokenUrl.TextChanged -= TextBoxTokenUrl_TextChanged;
            txtToken.TextChanged -= TxtToken_TextChanged;
            txtRefresh.TextChanged -= TxtRefresh_TextChanged;
            txtTokenUrl.TextChanged -= TxtTokenUrl_TextChanged;
            txtClientId.TextChanged -= TxtClientId_TextChanged;
            txtSecret.PasswordChanged -= TxtSecret_TextChanged;
            radioManuall.Checked -= radioManuall_CheckedChanged;
            radioBasic.Checked -= radioBasic_CheckedChanged;
            Unloaded -= OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnsubscribeEvents();
        }

        public DataflowItemDataRest DataflowItemDataRestInstance
        {
            get => _dataflowItemDataRestInstance;
            set
            {
                _dataflowItemDataRestInstance = value;

                // Matches only a non-null value whose AuthInfo is null. Filling in a default
                // OAuthTokenParam lets RefreshView and the radio handlers read
                // AuthInfo.ProvideTokenManually directly. A null value is stored, and RefreshView
                // then changes no control.
                if (_dataflowItemDataRestInstance is { AuthInfo: null })
                {
                    _dataflowItemDataRestInstance.AuthInfo = new OAuthTokenParam();
                }
                RefreshView();
            }
        }

        /// <summary>
        /// Fills only the controls of the active mode. The hidden panel's controls keep whatever
        /// they held before.
        /// </summary>
        protected override void RefreshView()
        {
            _suspended = true;

            if (DataflowItemDataRestInstance is not null)
            {
                if (DataflowItemDataRestInstance.AuthInfo.ProvideTokenManually)
                {
                    txtToken.Text = DataflowItemDataRestInstance.AccessToken;
                    txtRefresh.Text = DataflowItemDataRestInstance.AccessSecret;
                    txtTokenUrl.Text = DataflowItemDataRestInstance.TokenUrl;
                    txtClientId.Text = DataflowItemDataRestInstance.ConsumerKey;
                    txtSecret.Password = DataflowItemDataRestInstance.ConsuerSecret;

                    // The token URL, client id and secret are enabled only when the refresh text
                    // is non-blank after trimming. For example, a refresh value of "  " disables
                    // all three. TxtRefresh_TextChanged applies the same rule to later edits.
                    txtTokenUrl.IsEnabled = !string.IsNullOrEmpty(txtRefresh.Text.Trim());
                    txtClientId.IsEnabled = txtTokenUrl.IsEnabled;
                    txtSecret.IsEnabled = txtTokenUrl.IsEnabled;
                }
                else
                {
                    textBoxUserName.Text = DataflowItemDataRestInstance.UserId?.Value ?? string.Empty;
                    textBoxPassword.Password = DataflowItemDataRestInstance.Password?.Value ?? string.Empty;
                    textBoxTokenUrl.Text = DataflowItemDataRestInstance.TokenUrl ?? string.Empty;
                }

                panelManuall.Visibility = DataflowItemDataRestInstance.AuthInfo.ProvideTokenManually
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                panelBasic.Visibility = DataflowItemDataRestInstance.AuthInfo.ProvideTokenManually
                    ? Visibility.Collapsed
                    : Visibility.Visible;

                // These radio buttons are set while _suspended is true, so their Checked handlers
                // return at once and do not clear any fields.
                if (DataflowItemDataRestInstance.AuthInfo.ProvideTokenManually)
                {
                    radioManuall.IsChecked = true;
                }

                else
                {
                    radioBasic.IsChecked = true;
                }
            }

            _suspended = false;
        }

        private void TextBoxTokenUrl_TextChanged(object sender, EventArgs e)
        {
            // An edit is dropped when TokenUrl is null, so this box never turns a null TokenUrl
            // into text. TokenUrl is shared with txtTokenUrl in manual mode.
            if (_suspended || DataflowItemDataRestInstance?.TokenUrl == null)
                return;

            DataflowItemDataRestInstance.TokenUrl = textBoxTokenUrl.Text;

            // A blank value leaves any existing error mark in place. Marks are set only by
            // ApplyValidation.
            if (!string.IsNullOrEmpty(textBoxTokenUrl.Text.Trim()))
            {
                ErrorHandlerWPF.ResetError(textBoxTokenUrl);
            }
        }

        private void TextBoxUserName_TextChanged(object sender, EventArgs e)
        {
            if (_suspended || DataflowItemDataRestInstance?.UserId == null)
                return;

            // Writes into the existing UserId object's Value; this handler never creates UserId.
            DataflowItemDataRestInstance.UserId.Value = textBoxUserName.Text;

            if (!string.IsNullOrEmpty(textBoxUserName.Text.Trim()))
            {
                ErrorHandlerWPF.ResetError(textBoxUserName);
            }
        }

        private void TextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (_suspended || DataflowItemDataRestInstance?.Password == null)
                return;

            DataflowItemDataRestInstance.Password.Value = textBoxPassword.Password;

            if (!string.IsNullOrEmpty(textBoxPassword.Password.Trim()))
            {
                ErrorHandlerWPF.ResetError(textBoxPassword);
            }
        }

        private void ButtonRequestToken_Click(object sender, EventArgs e)
        {
            // Validation runs first, so any empty basic field is already marked when the method
            // returns early.
            if (!ApplyValidation() || DataflowItemDataRestInstance is null)
            {
                return;
            }

            // Copies the current field values directly, so the request uses them even where a
            // change handler skipped its write, for example while TokenUrl was null.
            DataflowItemDataRestInstance.TokenUrl = textBoxTokenUrl.Text;
            DataflowItemDataRestInstance.UserId.Value = textBoxUserName.Text;
            DataflowItemDataRestInstance.Password.Value = textBoxPassword.Password;
            // The user name is sent under both the "user" and the "username" key, together with
            // the password.
            var tokenInfo = new Dictionary<string, string>
            {
                { "user", DataflowItemDataRestInstance.UserId.Value },
                { "username", DataflowItemDataRestInstance.UserId.Value },
                { "password", DataflowItemDataRestInstance.Password.Value }
            };
            var token = APITokenProviderWPF.GetBearerToken(tokenInfo, DataflowItemDataRestInstance.TokenUrl);
            // If no token comes back, or it has no access-token value, the previous AccessToken is
            // kept. For example, a null result leaves an existing token "abc" unchanged.
            DataflowItemDataRestInstance.AccessToken = token?.AccessToken?.Value ?? DataflowItemDataRestInstance.AccessToken;
        }

        private void TxtSecret_TextChanged(object sender, EventArgs e)
        {
            // Like the other field handlers, this writes only when ConsuerSecret is already
            // non-null.
            if (_suspended || DataflowItemDataRestInstance?.ConsuerSecret == null)
                return;

            DataflowItemDataRestInstance.ConsuerSecret = txtSecret.Password;

            if (!string.IsNullOrEmpty(txtSecret.Password.Trim()))
            {
                ErrorHandlerWPF.ResetError(txtSecret);
            }
        }

        private void TxtClientId_TextChanged(object sender, EventArgs e)
        {
            if (_suspended || DataflowItemDataRestInstance?.ConsumerKey == null)
                return;

            DataflowItemDataRestInstance.ConsumerKey = txtClientId.Text;

            if (!string.IsNullOrEmpty(txtClientId.Text.Trim()))
            {
                ErrorHandlerWPF.ResetError(txtClientId);
            }
        }

        private void TxtTokenUrl_TextChanged(object sender, EventArgs e)
        {
            if (_suspended || DataflowItemDataRestInstance?.TokenUrl == null)
                return;

            DataflowItemDataRestInstance.TokenUrl = txtTokenUrl.Text;

            if (!string.IsNullOrEmpty(txtTokenUrl.Text.Trim()))
            {
                ErrorHandlerWPF.ResetError(txtTokenUrl);
            }
        }

        private void TxtRefresh_TextChanged(object sender, EventArgs e)
        {
            // Unlike the other handlers, this one writes AccessSecret even when it is null. It
            // also updates the enabled state when no data object is set.
            if (_suspended)
                return;

            if (DataflowItemDataRestInstance is not null)
            {
                DataflowItemDataRestInstance.AccessSecret = txtRefresh.Text;
            }

            txtTokenUrl.IsEnabled = !string.IsNullOrEmpty(txtRefresh.Text.Trim());
            txtClientId.IsEnabled = txtTokenUrl.IsEnabled;
            txtSecret.IsEnabled = txtTokenUrl.IsEnabled;
        }

        private void TxtToken_TextChanged(object sender, EventArgs e)
        {
            // Writes AccessToken whenever a data object exists, whatever its current value.
            if (_suspended || DataflowItemDataRestInstance is null)
                return;

            DataflowItemDataRestInstance.AccessToken = txtToken.Text;
            
            if (!string.IsNullOrEmpty(txtToken.Text.Trim()))
            {
                ErrorHandlerWPF.ResetError(txtToken);
            }
        }

        /// <summary>
        /// Returns false when no data object is set and in manual mode; manual-mode fields are
        /// never checked here. In basic mode each blank field is marked. Because the token URL is
        /// checked last, all marks are still set before the early return. For example, an empty
        /// user name and token URL give two marks and false.
        /// </summary>
        public bool ApplyValidation()
        {
            var valid = true;

            if (DataflowItemDataRestInstance is { AuthInfo: { ProvideTokenManually: false } })
            {
                if (string.IsNullOrEmpty(textBoxUserName.Text.Trim()))
                {
                    ErrorHandlerWPF.SetError(textBoxUserName, Strings.PleaseEnterUserName, false, false);
                    valid = false;
                }
                if (string.IsNullOrEmpty(textBoxPassword.Password.Trim()))
                {
                    ErrorHandlerWPF.SetError(textBoxPassword, Strings.PleaseEnterPassword, false, false);
                    valid = false;
                }

                if (string.IsNullOrEmpty(textBoxTokenUrl.Text.Trim()))
                {
                    ErrorHandlerWPF.SetError(textBoxTokenUrl, Strings.PleaseEnterTokenUrl, false, false);
                    // Returns false directly. Every earlier check has already run and marked its
                    // field.
                    return false;
                }

                return valid;
            }

            // Also reached when the data object is null, so the token request never proceeds
            // without one.
            return false;
        }

        /// <summary>
        /// Subscribed to Checked only, so this runs when the option becomes selected. Because
        /// _suspended is false here, the clears below flow through the basic handlers. They set
        /// UserId.Value, Password.Value and the shared TokenUrl to empty wherever those are
        /// non-null.
        /// </summary>
        private void radioManuall_CheckedChanged(object sender, EventArgs e)
        {
            if (_suspended)
                return;

            panelBasic.Visibility = Visibility.Collapsed;
            panelManuall.Visibility = Visibility.Visible;
            textBoxPassword.Password = string.Empty;
            textBoxUserName.Text = string.Empty;
            textBoxTokenUrl.Text = string.Empty;
            // Switching to manual mode records that mode on the data object.
            if (DataflowItemDataRestInstance?.AuthInfo is not null)
            {
                DataflowItemDataRestInstance.AuthInfo.ProvideTokenManually = true;
            }
        }

        /// <summary>
        /// The clears below reach the data object through the manual handlers: AccessToken,
        /// AccessSecret and, where non-null, ConsumerKey, ConsuerSecret and TokenUrl. Clearing
        /// txtRefresh also disables the token URL, client id and secret.
        /// </summary>
        private void radioBasic_CheckedChanged(object sender, EventArgs e)
        {
            if (_suspended)
                return;

            panelBasic.Visibility = Visibility.Visible;
            panelManuall.Visibility = Visibility.Collapsed;
            txtClientId.Text = string.Empty;
            txtSecret.Password = string.Empty;
            txtToken.Text = string.Empty;
            txtTokenUrl.Text = string.Empty;
            txtRefresh.Text = string.Empty;

            if (DataflowItemDataRestInstance?.AuthInfo is not null)
            {
                DataflowItemDataRestInstance.AuthInfo.ProvideTokenManually = false;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            radioManuall.Content = Selmerel.Localization.Localizable.Controls.FormProvideTokenManually_GroupText;
            radioBasic.Content = Selmerel.Localization.Localizable.Controls.Basic_Text;
            lblToken.Content = Selmerel.Localization.Localizable.Controls.OauthV1CredentialEditor_label2_Text;
            // Both token URL labels, one per panel, use the same localized string.
            labelTokenUrl.Content = lblTokenUrl.Content = Selmerel.Localization.Localizable.Controls.OauthV2CrednetialEditor_label5_Text;
            lblRefresh.Content = Selmerel.Localization.Localizable.Controls.OauthV2CrednetialEditor_label4_Text;
        }
    }
}
