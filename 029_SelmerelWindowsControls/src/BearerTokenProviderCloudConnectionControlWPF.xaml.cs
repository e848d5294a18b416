/*
 * Edits a bearer-token connection's URL and port, and obtains an access token through a modal
 * CPServerAccessFormWPF dialog. Assigning Connection fills the text boxes and a masked token
 * label. Typing then writes the URL and port straight back into the connection, except while
 * _Suspended marks a programmatic refresh. The generate button checks that URL and port are
 * filled, builds a new dialog, parses the port and shows the dialog. When it closes, any returned
 * token is stored on the connection, the copy button appears and the view is refreshed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;


namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for BearerTokenProviderCloudConnectionControl.xaml
/// </summary>
public partial class BearerTokenProviderCloudConnectionControlWPF : BaseUserControlWPF
{
    public BearerTokenProviderCloudConnectionControlWPF()
        : base()
    {
        InitializeComponent();
        IntializeCopyButton();
        AssignEventHandlers();
    }

    private void IntializeCopyButton()
    {
        // The copy button carries a 16x16 icon and stays hidden until a dialog returns a token.
        var image = IconManager.ResizeImage(IconManager.GetImage("Copy16"), 16, 16);

        buttonCopyAccessToken.Content = image;
        buttonCopyAccessToken.Visibility = Visibility.Hidden;
    }




    private void AssignEventHandlers()
    {
        textBoxUrl.TextChanged += new TextChangedEventHandler(TextBoxUrl_TextChanged);
        textBoxPort.TextChanged += new TextChangedEventHandler(TextBoxPort_TextChanged);
        buttonAccessToken.Click += new RoutedEventHandler(buttonAccessToken_Click);
        buttonCopyAccessToken.Click += new RoutedEventHandler(buttonCopyAccessToken_Click);
    }

    private FtpConnectInfo _Connection = null;
    public event EventHandler OnAuthenticated;

    public FtpConnectInfo Connection
    {
        get
        {
            return _Connection;
        }
        set
        {
            _Connection = value;

            if (value != null)
            {
                RefreshView();
            }
        }
    }

    /// <summary>
    /// Tokens longer than 10 characters keep their first and last five characters around a fixed
    /// run of 20 asterisks, so the 12-character "abcdefghijkl" becomes "abcde", then 20 asterisks,
    /// then "hijkl". Tokens of 10 characters or fewer come back unchanged.
    /// </summary>
    private static string GetShortenedLabel(string AccessToken)
    {
        if (AccessToken.Length > 10)
        {
            return AccessToken[..5] + "********************" + AccessToken[(AccessToken.Length - 5)..];
        }
        return AccessToken;
    }
    bool _Suspended = false;
    private void RefreshView()
    {
        _Suspended = true;

        AccessTokenLabel.Content = AccessToken;
            
        textBoxUrl.Text = Connection.Url;
        textBoxPort.Text = Connection.Port.ToString();

        _Suspended = false;
    }

    /// <summary>
    /// Returns the masked token for display, or an empty string when the connection has none. It
    /// reads Connection, so a connection must be set first.
    /// </summary>
    public string AccessToken
    {
        get
        {
            if (!string.IsNullOrEmpty(Connection.Authentication.AccessToken))
            {
                return GetShortenedLabel(Connection.Authentication.AccessToken);
            }
            return string.Empty;

        }
    }

    /// <summary>
    /// Writes both fields at once. A non-numeric port shows an error and stores -1.
    /// </summary>
    private void TextBoxLostFocus(object sender, EventArgs e)
    {
        Connection.Url = textBoxUrl.Text;
        Connection.Port = GetPort();
    }

    private void TextBoxUrl_TextChanged(object sender, EventArgs e)
    {
        if (_Suspended)
            return;

        Connection.Url = textBoxUrl.Text;
    }
    private void TextBoxPort_TextChanged(object sender, EventArgs e)
    {
        if (_Suspended)
            return;

        // A failed parse leaves port at 0, so an empty box or letters store port 0 without any
        // message.
        int.TryParse(textBoxPort.Text, out int port);
        Connection.Port = port;
    }

    protected override void LocalizeStrings()
    {
        labelKey.Content = Selmerel.Localization.Localizable.Controls.OauthV1CredentialEditor_label2_Text;
        labelUrl.Content = Selmerel.Localization.Localizable.Controls.URLText;
        labelPort.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_labelPort_Text;
        buttonAccessToken.Content = Selmerel.Localization.Localizable.Controls.GenerateAccessToken;
    }

    public CPServerAccessFormWPF AccessTokenForm;

    private void buttonAccessToken_Click(object sender, EventArgs e)
    {
        // Only emptiness is checked here. A non-numeric port is caught later by GetPort.
        if (string.IsNullOrWhiteSpace(textBoxUrl.Text) ||
            string.IsNullOrWhiteSpace(textBoxPort.Text))
        {
            InfoBoxWPF.Show(Messages.PleaseProvideURLAndPort.Text);

            return;
        }
        // The dialog is built before the port is parsed, so an invalid port still replaces
        // AccessTokenForm with a new form that is never shown.
        InitializeAccessTokenForm();
        var port = GetPort();

        OpenAccessTokenForm(port);
    }

    private void OpenAccessTokenForm(int port)
    {
        AccessTokenForm.cpServerAccessControl1.Port = port;

        AccessTokenForm.cpServerAccessControl1.Url = textBoxUrl.Text + ":" + textBoxPort.Text;

        // -1 is GetPort's failure value. The error has already been shown, so the dialog is
        // skipped.
        if (port != -1)
        {
            AccessTokenForm.ShowDialog();
        }
    }

    private void InitializeAccessTokenForm()
    {
        AccessTokenForm = new CPServerAccessFormWPF();
        AccessTokenForm.Closed += new EventHandler(AccessTokenForm_Closed);
        AccessTokenForm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        AccessTokenForm.cpServerAccessControl1.Uri = this.textBoxUrl.Text;
    }

    void AccessTokenForm_Closed(object sender, EventArgs e)
    {
        // An empty token leaves the stored one untouched, so closing the dialog without a token
        // keeps any earlier token.
        if (!string.IsNullOrEmpty(AccessTokenForm.cpServerAccessControl1.AuthToken))
        {
            Connection.Authentication.AccessToken = AccessTokenForm.cpServerAccessControl1.AuthToken;
            buttonCopyAccessToken.Visibility = Visibility.Visible;
        }
        RefreshView();
    }

    private void buttonCopyAccessToken_Click(object sender, EventArgs e)
    {
        // Copies the full token from the most recent dialog, not the masked label. Nothing is
        // copied if that dialog returned no token.
        if (!string.IsNullOrEmpty(AccessTokenForm.cpServerAccessControl1.AuthToken))
            Clipboard.SetText(AccessTokenForm.cpServerAccessControl1.AuthToken);
    }


    /// <summary>
    /// Returns the parsed port, or shows an error and returns -1 when the text is not an integer.
    /// </summary>
    private int GetPort()
    {
        var success = int.TryParse(textBoxPort.Text, out int result);

        if(!success)
        InfoBoxWPF.ShowError(Strings.PortCanOnlyContainDigits);

        return success ? result : -1;
    }
}
