/*
 * Wraps the bearer-token control for Lorlavia connections and keeps no connection of its own:
 * Connection reads and writes the nested control's instance. After a connection is assigned, an
 * empty URL is filled from the current server URI in JaldaLinContext, split into a base URL and a
 * port. Authentication from the nested control is forwarded by copying the token, URL and port
 * onto the connection and re-raising OnAuthenticated with this control as sender.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.WindowsControlsWPF;
using ICloudControl = Selmerel.WindowsControlsWPF.ICloudControl;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for LorlaviaProviderCloudConnectionControl.xaml
/// </summary>
public partial class LorlaviaProviderCloudConnectionControlWPF : BaseUserControlWPF, ICloudControl
{
    public LorlaviaProviderCloudConnectionControlWPF()
        : base()
    {
        InitializeComponent();
        BearerTokenProviderCloudConnectionControl1.OnAuthenticated +=
            new EventHandler(KeySecretProviderCloudConnectionControl1_OnAuthenticated);
    }

    public FtpConnectInfo Connection
    {
        get
        {
            return this.BearerTokenProviderCloudConnectionControl1.Connection;
        }
        set
        {
            this.BearerTokenProviderCloudConnectionControl1.Connection = value;
            SetInitialConnectionValues();
        }
    }

    private void SetInitialConnectionValues()
    {
        try
        {
            if (string.IsNullOrEmpty(Connection.Url))
            {
                var uri = JaldaLinContext.Client.Servers.Current.ServerUri;
                BearerTokenProviderCloudConnectionControl1.Connection.Url = GetUrlFromUri(uri);
                BearerTokenProviderCloudConnectionControl1.Connection.Port = GetPortFromUri(uri);
            }
            else
            {
                BearerTokenProviderCloudConnectionControl1.Connection.Url = Connection.Url;
                BearerTokenProviderCloudConnectionControl1.Connection.Port = Connection.Port;
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    private string GetUrlFromUri(string Uri)
    {
        var port = GetPortFromUri(Uri);
        var url = Uri.RemoveString(":" + port.ToString(), StringComparison.CurrentCulture);
        return url;
    }

    private int GetPortFromUri(string Uri)
    {
        // An absolute URI supplies its explicit or scheme-default port. Otherwise the text after
        // the last colon must be an integer, or an exception carrying the digits-only message is
        // thrown.
        if (System.Uri.TryCreate(Uri, UriKind.Absolute, out var parsed) && parsed.Port >= 0)
            return parsed.Port;
        if (!int.TryParse(Uri.Split(":").Last(), out int port))
            throw new Exception(Strings.PortCanOnlyContainDigits);
        return port;
    }

    public event EventHandler OnAuthenticated;

    private void KeySecretProviderCloudConnectionControl1_OnAuthenticated(object sender, EventArgs e)
    {
        // The sender must be an FtpConnectInfo. Its token, URL and port are copied before
        // listeners are told.
        Connection.Authentication.AccessToken = ((FtpConnectInfo)sender).Authentication.AccessToken;
        Connection.Url = ((FtpConnectInfo)sender).Url;
        Connection.Port = ((FtpConnectInfo)sender).Port;
        OnAuthenticated?.Invoke(this, e);
    }
}
