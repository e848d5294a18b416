using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControlsWPF;
using ICloudControl = Selmerel.WindowsControlsWPF.ICloudControl;

namespace Selmerel.WindowsControls;

/// <summary>
/// Panel for a SharePoint document library connection: the site URL and an OAuth authorization-code
/// sign-in, whose tokens the provider reads from the connection's Authentication.
/// </summary>
public partial class SharepointProviderCloudConnectionControlWPF : BaseUserControlWPF, ICloudControl
{
    private FtpConnectInfo _Connection;
    private bool _Suspended;

    public SharepointProviderCloudConnectionControlWPF()
    {
        InitializeComponent();
        oAuthCloudControl.AlignForCloudControl();
        textBoxSiteUrl.TextChanged += TextBoxSiteUrl_TextChanged;
        oAuthCloudControl.oAuthAuthorizationCodeSecurityControlWPF1.OnAuthListChanged += OAuthCloudControl_OnAuthListChanged;
    }

    public FtpConnectInfo Connection
    {
        get => _Connection;
        set
        {
            _Connection = value;
            if (value == null)
                return;

            _Suspended = true;
            textBoxSiteUrl.Text = value.Authentication.SiteUrl;
            oAuthCloudControl.SetFtpConnectInfo(value);
            _Suspended = false;
        }
    }

    public event EventHandler OnAuthenticated;

    private void TextBoxSiteUrl_TextChanged(object sender, EventArgs e)
    {
        if (_Suspended || Connection == null)
            return;

        Connection.Authentication.SiteUrl = textBoxSiteUrl.Text;
        // The token is requested for the site's host, so the resource follows the URL typed.
        if (Uri.TryCreate(textBoxSiteUrl.Text, UriKind.Absolute, out var url))
            oAuthCloudControl.Resource = url.Scheme + "://" + url.Host + "/";
    }

    private void OAuthCloudControl_OnAuthListChanged()
    {
        if (Connection == null)
            return;

        oAuthCloudControl.GetFtpConnectInfo(Connection);
        Connection.Authentication.SiteUrl = textBoxSiteUrl.Text;
        OnAuthenticated?.Invoke(this, EventArgs.Empty);
    }
}
