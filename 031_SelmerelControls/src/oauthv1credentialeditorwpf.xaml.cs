/*
 * Edits the OAuth 1 credentials of a REST dataflow item: consumer key and secret, plus access
 * token and secret, with the secrets held in password boxes. Assigning the item fills the boxes
 * through RefreshView; after that, each box's change handler writes its value back to the matching
 * item property. The _suspended flag is set for the whole refresh inside a try/finally, so those
 * handlers do not write while the view itself fills the boxes. Handlers are attached on Loaded and
 * detached on Unloaded. The generate button opens a login dialog whose tokens are placed into the
 * boxes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Controls;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.UserInterface;
using OauthTokenData = Selmerel.TransferControls.OauthTokenData;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for OauthV1CredentialEditorWPF.xaml
/// </summary>
public partial class OauthV1CredentialEditorWPF : ICredentialEditor
{
    private DataflowItemDataRest _dataflowItemDataRestInstance;
    /// <summary>
    /// True only while RefreshView is writing into the boxes; every change handler returns early
    /// while it is set.
    /// </summary>
    private bool _suspended;

    public OauthV1CredentialEditorWPF()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        SubscribeEvents();
    }

    private void SubscribeEvents()
    {
        TextBoxConsumerSecret.PasswordChanged += textBoxConsumerSecret_TextChanged;
        TextBoxConsumerKey.TextChanged += textBoxConsumerKey_TextChanged;
        TextBoxAccessToken.TextChanged += textBoxAccessToken_TextChanged;
        TextBoxAccessSecret.PasswordChanged += textBoxAccessSecret_TextChanged;
        ButtonGenerateToken.Click += buttonGenerateToken_Click;

        // Unloaded is attached here rather than in the constructor, and UnsubscribeEvents removes
        // it again, so each load and unload cycle pairs one subscribe with one unsubscribe.
        Unloaded += OnUnloaded;
    }

    private void UnsubscribeEvents()
    {
        TextBoxConsumerSecret.PasswordChanged -= textBoxConsumerSecret_TextChanged;
        TextBoxConsumerKey.TextChanged -= textBoxConsumerKey_TextChanged;
        TextBoxAccessToken.TextChanged -= textBoxAccessToken_TextChanged;
        TextBoxAccessSecret.PasswordChanged -= textBoxAccessSecret_TextChanged;
        ButtonGenerateToken.Click -= buttonGenerateToken_Click;

        Unloaded -= OnUnloaded;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    { 
        UnsubscribeEvents();
    }

    public DataflowItemDataRest DataflowItemDataRestInstance
    {
        set
        {
            this._dataflowItemDataRestInstance = value;
            // Setting the item repaints the view at once; assigning null clears all four boxes to
            // String.Empty.
            RefreshView();
        }
        get { return _dataflowItemDataRestInstance; }
    }

    protected override void RefreshView()
    {
        try
        {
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
        }
        finally
        {
            _suspended = false;
        }
    }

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
    
    private void buttonGenerateToken_Click(object sender, EventArgs e)
    {
        if (DataflowItemDataRestInstance == null)
            return;

        // The dialog starts from the item's consumer key and secret and its BaseUrl; only an
        // accepted dialog, where ShowDialog returns true, changes anything.
        var oauthLoginForm =
            new FormOauthLoginWPF
            {
                TokenInfo = new OauthTokenData(DataflowItemDataRestInstance.ConsumerKey, DataflowItemDataRestInstance.ConsuerSecret),
                BaseUrl = DataflowItemDataRestInstance.BaseUrl
            };

        if (oauthLoginForm.ShowDialog() == true)
            SetAccessTokens(oauthLoginForm.TokenInfo);
    }
    
    /// <summary>
    /// Writes into the boxes, not the item; because _suspended is false here, the resulting change
    /// events store the new token and secret on the item through the usual handlers.
    /// </summary>
    private void SetAccessTokens(OauthTokenData oauthTokenData)
    {
        TextBoxAccessToken.Text = oauthTokenData.AccessToken;
        TextBoxAccessSecret.Password = oauthTokenData.AccessTokenSecret;
    }
    
    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        Label3.Content = Localizable.Controls.OauthV1CredentialEditor_label3_Text;
        Label1.Content = Localizable.Controls.OauthV1CredentialEditor_label1_Text;
        Label2.Content = Localizable.Controls.OauthV1CredentialEditor_label2_Text;
        Label4.Content = Localizable.Controls.OauthV1CredentialEditor_label4_Text;
        ButtonGenerateToken.Content = Localizable.Controls.OauthV1CredentialEditor_buttonGenerateToken_Text;
    }
}
