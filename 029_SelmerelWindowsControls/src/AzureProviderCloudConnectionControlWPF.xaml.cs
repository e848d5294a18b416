/*
 * Lets the user edit Azure storage credentials on a connection, choosing between an access key and
 * a SAS URL. The connection is held by the nested keySecretProviderCloudConnectionControl1, and
 * the Connection property reads and writes through it, so both controls edit the same instance.
 * Assigning a connection fills the method combo box and copies the stored values into the SAS text
 * boxes. After that, text edits write straight back into the connection's ConsumerKey and
 * ConsumerSecret values. The _Suspended flag is raised while code, not the user, changes the
 * controls, so those writes and the credential reset on a method switch are skipped.
 */
namespace Selmerel.WindowsControls;

using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControlsWPF;
using ICloudControl = Selmerel.WindowsControlsWPF.ICloudControl;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

/// <summary>
/// Interaction logic for AzureProviderCloudConnectionControl.xaml
/// </summary>
public partial class AzureProviderCloudConnectionControlWPF : BaseUserControlWPF, ICloudControl
{
    public AzureProviderCloudConnectionControlWPF()
        : base()
    {
        InitializeComponent();
        AssignEventHandlers();
    }

    private void AssignEventHandlers()
    {
        textBoxSASUrl.TextChanged += new TextChangedEventHandler(TextBoxSASUrl_TextChanged);
        textBoxContainerName.TextChanged += new TextChangedEventHandler(textBoxContainerName_TextChanged);
        keySecretProviderCloudConnectionControl1.OnAuthenticated +=
            new EventHandler(KeySecretProviderCloudConnectionControl1_OnAuthenticated);
        comboBoxAuthType.SelectionChanged += new SelectionChangedEventHandler(ComboBoxAuthType_SelectionChanged);
        Loaded += new RoutedEventHandler(AzureProviderCloudConnectionControl_Load);
    }

    /// <summary>
    /// Set while RefreshView or FillComboBox push values into controls, so the TextChanged handlers
    /// and ResetValues ignore the events those programmatic changes raise.
    /// </summary>
    private bool _Suspended = false;
    private bool _IsStagingConnection = false;

    /// <summary>
    /// Setting true narrows both text boxes and passes the adjustment on to the nested control.
    /// Setting false returns early and undoes nothing that was already laid out.
    /// </summary>
    public bool IsStagingConnection
    {
        get => _IsStagingConnection;
        set
        {
            _IsStagingConnection = value;
            AdjustForStagingConnection();
        }
    }

    private void AdjustForStagingConnection()
    {
        if (!IsStagingConnection)
            return;

        textBoxSASUrl.RenderSize = new System.Windows.Size(292, (int)textBoxSASUrl.Height);
        textBoxContainerName.RenderSize = new System.Windows.Size(292, (int)textBoxContainerName.Height);

        keySecretProviderCloudConnectionControl1.AdjustForStagingConnection();
    }

    public FtpConnectInfo Connection
    {
        get
        {
            return keySecretProviderCloudConnectionControl1.Connection;
        }
        set
        {
            this.keySecretProviderCloudConnectionControl1.Connection = value;

            // A null connection is still passed down, but filling and refreshing are skipped,
            // since both read Connection.Authentication.
            if (value != null)
            {
                FillComboBox();
                RefreshView();
            }
        }
    }

    public event EventHandler OnAuthenticated;

    private void RefreshView()
    {
        _Suspended = true;

        keySecretProviderCloudConnectionControl1.Connection = Connection;

        // The SAS URL is stored in ConsumerKey and the container name in ConsumerSecret, the same
        // two fields the access-key path fills in its OnAuthenticated handler.
        textBoxSASUrl.Text = Connection.Authentication.ConsumerKey.Value;
        textBoxContainerName.Text = Connection.Authentication.ConsumerSecret.Value;

        _Suspended = false;
    }

    private void TextBoxSASUrl_TextChanged(object sender, EventArgs e)
    {
        if (_Suspended)
            return;

        Connection.Authentication.ConsumerKey.Value = textBoxSASUrl.Text;
    }

    private void textBoxContainerName_TextChanged(object sender, EventArgs e)
    {
        if (_Suspended)
            return;

        Connection.Authentication.ConsumerSecret.Value = textBoxContainerName.Text;
    }

    private void KeySecretProviderCloudConnectionControl1_OnAuthenticated(object sender, EventArgs e)
    {
        // The sender must be an FtpConnectInfo. Its key and secret are assigned onto this
        // connection before this control's own listeners are notified.
        Connection.Authentication.ConsumerKey = ((FtpConnectInfo)sender).Authentication.ConsumerKey;
        Connection.Authentication.ConsumerSecret = ((FtpConnectInfo)sender).Authentication.ConsumerSecret;
        // Raising this with no subscriber does nothing.
        OnAuthenticated?.Invoke(this, e);
    }

    private void AzureProviderCloudConnectionControl_Load(object sender, EventArgs e)
    {
        keySecretProviderCloudConnectionControl1.SetText(Strings.StorageAccountName, Strings.AccessKey);
    }

    public EventHandler AuthChanged;

    private void FillComboBox()
    {
        comboBoxAuthType.Items.Add(AuthenticationMethod.AccessKey);
        comboBoxAuthType.Items.Add(AuthenticationMethod.AzureSASUrl);

        // Suspension starts after the items are added and covers the SelectedIndex change. The
        // SelectionChanged event that change raises still sets the method and the panels, but
        // ResetValues keeps the stored credentials. For example, a connection saved with
        // AzureSASUrl gets index 1, shows the SAS panel and keeps its URL and container name.
        _Suspended = true;

        if (Connection.Authentication.AuthenticationMethod == AuthenticationMethod.AzureSASUrl)
        {
            comboBoxAuthType.SelectedIndex = 1;
        }
        else
        {
            comboBoxAuthType.SelectedIndex = 0;
        }

        _Suspended = false;
    }

    private void ComboBoxAuthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // The sender is cast to SelmerelComboBoxWPF. When there is no selection or the item is not
        // an AuthenticationMethod, nothing changes and AuthChanged is not raised.
        object SelectedItem = (sender as SelmerelComboBoxWPF).SelectedItem;

        if (SelectedItem is AuthenticationMethod)
        {
            switch ((AuthenticationMethod)SelectedItem)
            {
                case AuthenticationMethod.AccessKey:
                    this.Connection.Authentication.AuthenticationMethod = AuthenticationMethod.AccessKey;
                    KeySecretPanel.Visibility = Visibility.Visible;
                    SASPanel.Visibility = Visibility.Collapsed;
                    // Switching method clears both stored values and redraws the view, unless
                    // suspended or no connection is set.
                    this.ResetValues();
                    break;
                case AuthenticationMethod.AzureSASUrl:
                    this.Connection.Authentication.AuthenticationMethod = AuthenticationMethod.AzureSASUrl;
                    KeySecretPanel.Visibility = Visibility.Collapsed;
                    SASPanel.Visibility = Visibility.Visible;
                    this.ResetValues();
                    break;
            }

            // Raised with the combo box as sender, including for the selection FillComboBox makes.
            AuthChanged?.Invoke(sender,e);
        }

    }
    private void ResetValues()
    {
        if (_Suspended || Connection == null)
        {
            return;
        }

        Connection.Authentication.ConsumerKey.Value = string.Empty;
        Connection.Authentication.ConsumerSecret.Value = string.Empty;
        // RefreshView shows the emptied values while suspended, so the cleared text is not written
        // back a second time.
        RefreshView();
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        labelSASURL.Content = Selmerel.Localization.Localizable.Controls.SASUrl;
        labelContainerName.Content = Selmerel.Localization.Localizable.Controls.ContainerName;
        labelAuthMethod.Content = Selmerel.Localization.Localizable.Controls.AuthenticationMethod;
    }
}
