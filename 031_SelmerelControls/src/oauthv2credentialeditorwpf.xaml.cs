/*
 * Edits the OAuth 2 credentials of a REST dataflow item: consumer key and secret, access token and
 * secret, and the token URL. Assigning the item runs RefreshView under the _suspended flag so the
 * view's own writes are not copied back. Handlers attached on Loaded then copy each box's edits to
 * the item, and Unloaded detaches them. No token generation is wired up here: the generate button
 * is hidden and has no click handler.
 */
using System;
using System.Windows;
using Selmerel.Controls;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for OauthV2CredentialEditorWPF.xaml
/// </summary>
public partial class OauthV2CredentialEditorWPF : ICredentialEditor
{
    private DataflowItemDataRest _dataflowItemDataRestInstance;
    /// <summary>
    /// Set only inside RefreshView; while it is true, the five change handlers ignore events caused
    /// by the view's own writes.
    /// </summary>
    private bool _suspended;

    public OauthV2CredentialEditorWPF()
    {
        InitializeComponent();

        Loaded += OnLoaded;
        // Hidden rather than collapsed, so the button still takes up its layout space;
        // LocalizeStrings still sets its caption.
        ButtonGenerateToken.Visibility = Visibility.Hidden;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        SubscribeEvents();
    }

    private void SubscribeEvents()
    {
        TextBoxConsumerKey.TextChanged += textBoxConsumerKey_TextChanged;
        TextBoxConsumerSecret.PasswordChanged += textBoxConsumerSecret_TextChanged;
        TextBoxAccessToken.TextChanged += textBoxAccessToken_TextChanged;
        TextBoxAccessSecret.PasswordChanged += textBoxAccessSecret_TextChanged;
        TextBoxTokenUrl.TextChanged += textBoxTokenURL_TextChanged;

        // Unloaded is attached on each load and removed by UnsubscribeEvents, so every subscribe
        // is paired with one unsubscribe.
        Unloaded += OnUnloaded;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        UnsubscribeEvents();
    }

    private void UnsubscribeEvents()
    {
        TextBoxConsumerKey.TextChanged -= textBoxConsumerKey_TextChanged;
        TextBoxConsumerSecret.PasswordChanged -= textBoxConsumerSecret_TextChanged;
        TextBoxAccessToken.TextChanged -= textBoxAccessToken_TextChanged;
        TextBoxAccessSecret.PasswordChanged -= textBoxAccessSecret_TextChanged;
        TextBoxTokenUrl.TextChanged -= textBoxTokenURL_TextChanged;

        Unloaded -= OnUnloaded;
    }

    /// <summary>
    /// Each handler below copies one box into the item property with the same meaning; the secret
    /// boxes report through PasswordChanged and are read through Password.
    /// </summary>
    private void textBoxConsumerKey_TextChanged(object sender, EventArgs e)
    {
        if (_suspended || DataflowItemDataRestInstance == null)
            return;

        DataflowItemDataRestInstance.ConsumerKey = TextBoxConsumerKey.Text;
    }

    private void textBoxConsumerSecret_TextChanged(object sender, EventArgs e)
    {
        if (_suspended || DataflowItemDataRestInstance == null)
            return;

        DataflowItemDataRestInstance.ConsuerSecret = TextBoxConsumerSecret.Password;
    }

    private void textBoxAccessToken_TextChanged(object sender, EventArgs e)
    {
        if (_suspended || DataflowItemDataRestInstance == null)
            return;

        DataflowItemDataRestInstance.AccessToken = TextBoxAccessToken.Text;
    }
    
    private void textBoxAccessSecret_TextChanged(object sender, EventArgs e)
    {
        if (_suspended || DataflowItemDataRestInstance == null)
            return;

        DataflowItemDataRestInstance.AccessSecret = TextBoxAccessSecret.Password;
    }

    private void textBoxTokenURL_TextChanged(object sender, EventArgs e)
    {
        if (_suspended || DataflowItemDataRestInstance == null)
            return;

        DataflowItemDataRestInstance.TokenUrl = TextBoxTokenUrl.Text;
    }
    
    public DataflowItemDataRest DataflowItemDataRestInstance
    {
        set
        {
            this._dataflowItemDataRestInstance = value;
            // Repaints at once; a null item empties the key and secret boxes.
            RefreshView();
        }
        get { return _dataflowItemDataRestInstance; }
    }

    protected override void RefreshView()
    {
        try
        {
            // The flag is cleared in finally, so both the early return for a null item and any
            // exception still re-enable the handlers.
            _suspended = true;
            
            if (DataflowItemDataRestInstance == null)
            {
                TextBoxConsumerKey.Text = TextBoxConsumerSecret.Password = TextBoxAccessToken.Text = TextBoxAccessSecret.Password = String.Empty;
                return;
            }

            TextBoxConsumerKey.Text = DataflowItemDataRestInstance.ConsumerKey;
            TextBoxConsumerSecret.Password = DataflowItemDataRestInstance.ConsuerSecret;
            TextBoxAccessToken.Text = DataflowItemDataRestInstance.AccessToken;
            TextBoxAccessSecret.Password = DataflowItemDataRestInstance.AccessSecret;
            // TokenUrl is the extra field this editor handles; its box writes back through
            // textBoxTokenURL_TextChanged.
            TextBoxTokenUrl.Text = DataflowItemDataRestInstance.TokenUrl;
        }
        finally
        {
            _suspended = false;
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        Label3.Content = Localizable.Controls.OauthV2CrednetialEditor_label3_Text;
        Label1.Content = Localizable.Controls.OauthV2CrednetialEditor_label1_Text;
        Label2.Content = Localizable.Controls.OauthV2CrednetialEditor_label2_Text;
        Label4.Content = Localizable.Controls.OauthV2CrednetialEditor_label4_Text;
        ButtonGenerateToken.Content = Localizable.Controls.OauthV2CrednetialEditor_buttonGenerateToken_Text;
    }
}
